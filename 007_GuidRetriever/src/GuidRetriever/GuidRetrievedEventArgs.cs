/*
 * Result of one GUID request: GuidRetriever sets exactly one of Canceled, Error or ChickenGuid.
 */
using System;

using WP7ServiceFramework.DataTypes;

namespace GuidRetriever
{
    public class GuidRetrievedEventArgs : EventArgs
    {
        public Exception Error { get; set; }
        public bool Canceled { get; set; }
        public ChickenGuid ChickenGuid { get; set; }
    }
}
