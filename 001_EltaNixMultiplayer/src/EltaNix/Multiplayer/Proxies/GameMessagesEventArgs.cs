/*
 * Event payload for a queue read: the messages, plus the timestamp stamped onto each one.
 */
using System;
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.Proxies
{
    public class GameMessagesEventArgs : MultiplayerEventArgs
    {
        public DateTime RetrievalTimeStamp { get; set; }

        public GameMessage[] GameMessages { get; set; }
    }
}
