/*
 * JSON-mapped game session whose setters enforce limits. DisplayName, CustomData and MaxPlayers
 * throw ArgumentException on out-of-range values, and because Json.NET assigns through these
 * setters, the checks apply to deserialized data too. The remaining properties accept any value.
 * GetAndVerifyData hands the raw custom bytes to BinaryData.Read and returns its stream.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    [JsonObject]
    public class GameSession
    {
        /// <summary>
        /// Read and written as ISO 8601 text via IsoDateTimeConverter.
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime CreationTime { get; set; }

        private byte[] _customData;

        private string _displayName;

        private int _maxPlayers;

        public string SessionId { get; set; }

        public uint TitleId { get; set; }

        public int Variant { get; set; }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // Null is allowed, and 128 characters is the inclusive maximum.
                if (value != null && value.Length > 128)
                {
                    throw new ArgumentException("Display name must have a maximum size of 128 characters.", "value");
                }
                _displayName = value;
            }
        }

        public byte[] CustomData
        {
            get
            {
                return _customData;
            }
            set
            {
                // Null is allowed, and 1024 bytes is the inclusive maximum.
                if (value != null && value.Length > 1024)
                {
                    throw new ArgumentException("Custom data array must have a maximum length of 1024.", "value");
                }
                _customData = value;
            }
        }

        /// <summary>
        /// Passes CustomData as it stands, possibly null, and returns whatever BinaryData.Read
        /// produces from it.
        /// </summary>
        public MemoryStream GetAndVerifyData()
        {
            return BinaryData.Read(CustomData);
        }

        public int MaxPlayers
        {
            get
            {
                return _maxPlayers;
            }
            set
            {
                // Accepts 2 through 16 inclusive. The backing field starts at 0, so a session
                // whose MaxPlayers was never set reports 0 despite this check.
                if (value < 2 || value > 16)
                {
                    throw new ArgumentException("The number of players must be between 2 and 16", "value");
                }
                _maxPlayers = value;
            }
        }

        public int SeatsAvailable { get; set; }

        public bool IsClosed { get; set; }

        public bool HasEnded { get; set; }

        public VisibilityLevel Visibility { get; set; }

        public PlayerAcl PlayersCanBeRemovedBy { get; set; }

        public Player[] Roster { get; set; }
    }
}
