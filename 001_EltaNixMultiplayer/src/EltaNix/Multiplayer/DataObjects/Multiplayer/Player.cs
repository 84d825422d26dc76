namespace EltaNix.Multiplayer.DataObjects.Multiplayer {
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// OptOut serializes every public property. CustomData, a byte array, is written by Json.NET as
    /// a base64 string, so the 1024-byte limit allows up to 1368 base64 characters (4 * ceil(1024 /
    /// 3)).
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Player {
        /// <summary>
        /// Xuid of the user. This is the Live xuid of the Live user. This 64-bit value uniquely identifies every user
        /// that has ever signed into Xbox Live. Xuids are assigned upon creation of the Microsoft account.
        /// </summary>
        public ulong Xuid { get; set; }

        /// <summary>
        /// A backing field lets the setter validate. Clone assigns this field directly so the check
        /// is not run again.
        /// </summary>
        private string _gamertag;
        /// <summary>
        /// Gamertag of the user.
        /// A gamertag is a unique way to identify a user on Xbox Live.
        /// A gamertag is similar to a nickname and appears with every action that the user takes through an Xbox Live powered service or title.
        /// </summary>
        /// <remarks>
        /// The length of the string must be less than or equal to 15.
        /// </remarks>
        public string Gamertag {
            get { return _gamertag; }
            set {
                // Null passes. 15 characters are accepted and 16 throw, keeping the old value.
                if (value != null && value.Length > 15) {
                    throw new ArgumentException("Gamer tag must have a maximum size of 15 characters.", "value");
                }
                _gamertag = value;
            }
        }

        /// <summary>
        /// A client side calculated seat index.
        /// </summary>
        /// <remarks>
        /// The seat index is calculated on the client by sorting a joined session based on
        /// "XUID | Gamertag | SeatIndex | CustomData" mapping on a session to XUID in a deterministic fashion. Clients
        /// should use the ordering induced by SeatIndex to provide some measure of user interaction as the client sees
        /// fit. For example, a player with seat index '0' might be the host of a custom matchmaking game day and thus certain
        /// privileges such as whether the host can kick a user from the session, or can change a property on the session such
        /// as whether the session is open, closed or restricted could be calculated in concert with the seat indexes of the
        /// players in the session.
        /// Seat Index is _not_ a unique identifier across a session.
        /// </remarks>
        public int SeatIndex { get; set; }

        /// <summary>
        /// The array is stored by reference. Callers can change its bytes after assignment, but not
        /// its length, so the size limit still holds.
        /// </summary>
        private byte[] _customData;
        /// <summary>
        /// Game specific data to be stored in the session.
        /// </summary>
        /// <remarks>
        /// The CustomData array must have a maximum length of 1024.
        /// </remarks>
        public byte[] CustomData {
            get { return _customData; }
            set {
                // The limit counts bytes: 1024 pass and 1025 throw, leaving the previous array.
                // Null is accepted.
                if (value == null || value.Length <= 1024) {
                    _customData = value;
                } else {
                    throw new ArgumentException(
                        "Custom data array must have a maximum length of 1024.", "value");
                }
            }
        }

        /// <summary>
        /// Specifies whether the user is currently in the session.
        /// </summary>
        public bool IsCurrentlyInSession { get; set; }

        /// <summary>
        /// Performs a shallow clone on this object; the custom data array is shared.
        /// </summary>
        /// <returns>The cloned object</returns>
        public Player Clone() {
            // Assigns the backing fields directly, skipping the setters. Their values already
            // passed the checks on this instance. The clone shares the same CustomData array, so
            // writing its bytes affects both objects.
            Player clone = new Player {
                Xuid = Xuid,
                _gamertag = _gamertag,
                _customData = _customData,
                SeatIndex = SeatIndex,
                IsCurrentlyInSession = IsCurrentlyInSession
            };
            return clone;
        }
    }
}
