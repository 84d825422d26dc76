/*
 * Base event data for multiplayer calls: cancellation flag, error and the caller's state.
 */
using System;

namespace EltaNix.Multiplayer.Proxies
{
    public class MultiplayerEventArgs : EventArgs
    {
        public bool Canceled { get; set; }

        public Exception Error { get; set; }

        public object State { get; set; }
    }
}
