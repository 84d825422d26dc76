/*
 * Event payload with the player returned by add-player or custom-data updates.
 */
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.Proxies
{
    public class PlayerEventArgs : MultiplayerEventArgs
    {
        public Player Player { get; set; }
    }
}
