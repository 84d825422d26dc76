/*
 * Event payload carrying the single game message returned by a post.
 */
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.Proxies
{
    public class GameMessageEventArgs : MultiplayerEventArgs
    {
        public GameMessage GameMessage { get; set; }
    }
}
