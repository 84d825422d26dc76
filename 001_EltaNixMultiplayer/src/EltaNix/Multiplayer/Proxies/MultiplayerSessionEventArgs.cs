/*
 * Event payload with the session parsed from a create, retrieve or update.
 */
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.Proxies
{
    public class MultiplayerSessionEventArgs : MultiplayerEventArgs
    {
        public GameSession GameSession { get; set; }
    }
}
