/*
 * Result handed to a request callback: response text and Date timestamp, or an error or
 * cancellation flag, plus the caller's state.
 */
using System;

namespace EltaNix.Multiplayer.Client
{
    public struct ServiceClientOperationResult
    {
        public Exception Error { get; set; }
        
        public bool Canceled { get; set; }
        
        public string Response { get; set; }
        
        public DateTime? ResponseTimestamp { get; set; }

        public object CustomState { get; set; }
    }
}
