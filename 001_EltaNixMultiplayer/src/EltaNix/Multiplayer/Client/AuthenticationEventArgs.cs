/*
 * Event data that adds the authentication token to the shared multiplayer result fields.
 */
using EltaNix.Multiplayer.Proxies;

namespace EltaNix.Multiplayer.Client
{
    internal class AuthenticationEventArgs : MultiplayerEventArgs
    {
        public string AuthenticationToken { get; set; }
    }
}
