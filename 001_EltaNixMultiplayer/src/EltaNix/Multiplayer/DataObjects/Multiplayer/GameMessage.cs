using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    /// <summary>
    /// With OptOut every public property is written to JSON unless it is marked JsonIgnore. A
    /// property added later is serialized by default. RetrievalTimestamp stays local.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GameMessage
    {
        private int _queueIndex;

        /// <summary>
        ///  Time at which the item was retrieved from the service
        /// </summary>
        [JsonIgnore]
        public DateTime RetrievalTimestamp { get; set; }

        /// <summary>
        /// Index for the message queue
        /// </summary>
        public int QueueIndex
        {
            get { return _queueIndex; }
            set
            {
                // Zero is a valid index. A negative value throws instead of being stored, and that
                // includes one read from JSON while deserializing.
                if (value >= 0)
                {
                    _queueIndex = value;
                    return;
                }

                throw new ArgumentException("Queue index must start from 0.", "value");
            }
        }

        /// <summary>
        /// Sequence number
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Xuid from sender
        /// </summary>
        public ulong SenderXuid { get; set; }

        /// <summary>
        /// Time at which the message was posted
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Binary message blob, specified in and out as base64 encoded string
        /// </summary>
        public byte[] Data { get; set; }

        public MemoryStream GetAndVerifyData()
        {
            return BinaryData.Read(Data);
        }
    }
}
