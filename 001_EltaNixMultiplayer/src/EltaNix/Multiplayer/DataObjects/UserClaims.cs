namespace EltaNix.Multiplayer.DataObjects {
    using System;
    using Newtonsoft.Json;

    [JsonObject(MemberSerialization.OptOut)]
    public class UserClaims {
        /// <summary>
        /// Xuid of the user. This is the Live xuid of the Live user. This 64-bit value uniquely identifies every user
        /// that has ever signed into Xbox Live. Xuids are assigned upon creation of the Microsoft account.
        /// </summary>
        public ulong Xuid { get; set; }

        private string _gamertag;
        /// <summary>
        /// Gamertag of the user. A gamer tag is a unique way to identify a user on Xbox Live.
        /// A gamer tag is similar to a nickname and appears with every action that the user takes through
        /// an Xbox Live powered service or title.
        /// </summary>
        public string Gamertag {
            get { return _gamertag; }
            set {
                // Same 15-character rule as Friend and Player. Null passes, 16 characters throw,
                // and the previous gamertag is kept.
                if (value != null && value.Length > 15) {
                    throw new ArgumentException("Gamer tag must have a maximum size of 15 characters.", "value");
                }
                _gamertag = value;
            }
        }
    }
}
