namespace EltaNix.Multiplayer.DataObjects.Friends {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// OptOut writes and reads every public property; the private backing field below is not
    /// serialized on its own.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Friend {
        /// <summary>
        /// Xuid of the user. This is the Live xuid of the Live user. This 64-bit value uniquely identifies every user
        /// that has ever signed into Xbox Live. Xuids are assigned upon creation of the Microsoft account.
        /// </summary>
        public ulong Xuid { get; set; }

        /// <summary>
        /// A backing field lets the setter check the length. Json.NET deserializes through the
        /// setter, so an over-long gamertag in a response makes the whole Friend fail to
        /// deserialize.
        /// </summary>
        private string _gamertag;
        /// <summary>
        /// Gamertag of the user.
        /// A gamertag is a unique way to identify a user on Xbox Live.
        /// A gamertag is similar to a nickname and appears with every action that the user takes through an Xbox Live powered service or title.
        /// </summary>
        /// <remarks>
        /// The length of the string must be less than or equal to 15.
        /// A gamertag must be unique across Xbox Live.
        /// </remarks>
        public string Gamertag {
            get { return _gamertag; }
            set {
                // Null is accepted. The limit counts string.Length: 15 characters pass and 16
                // throw. On a throw the previous value is kept.
                if (value != null && value.Length > 15) {
                    throw new ArgumentException("Gamer tag must have a maximum size of 15 characters.", "value");
                }
                _gamertag = value;
            }
        }

        /// <summary>
        /// Specifies if the person is a friend of the calling user.
        /// </summary>
        public FriendRelation Relation { get; set; }

        /// <summary>
        /// Specifies the last time the user was active.
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime LastActivity { get; set; }
        
        /// <summary>
        /// Specifies the title id of the title that the friend is playing.
        /// </summary>
        public uint TitleId { get; set; }

        /// <summary>
        /// Specifies the online status of the user.
        /// </summary>
        public bool IsOnline { get; set; }
        
        /// <summary>
        /// Specifies the device used by the user.
        /// </summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>
        /// Specifies additional presence details about the user.
        /// </summary>
        public string RichPresence { get; set; }
    }

    /// <summary>
    /// This class is used to deserialize a method response from mpfriends.xboxlive.com in JSON format into strongly-typed instances.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class FriendsForUser {
        /// <summary>
        /// Xuid of the user.
        /// </summary>
        public ulong Xuid { get; set; }
        
        /// <summary>
        /// Friends of the user.
        /// </summary>
        public Friend[] Friends { get; set; }
    }
}
