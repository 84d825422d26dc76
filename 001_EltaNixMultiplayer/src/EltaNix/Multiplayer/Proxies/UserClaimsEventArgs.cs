/*
 * Event payload carrying a UserClaims object on top of the base event data.
 */
using EltaNix.Multiplayer.DataObjects;

namespace EltaNix.Multiplayer.Proxies
{
    public class UserClaimsEventArgs : MultiplayerEventArgs
    {
        public UserClaims UserClaims { get; set; }
    }
}
