/*
 * Turns request arguments into JSON bodies and JSON responses into data objects with Json.NET. The
 * session, player and game-message serializers fill a fresh object, record the camelCase name of
 * each supplied argument, and serialize through an OptionalPropertiesContractResolver that keeps
 * only those names. Fields that were not supplied are therefore left out of the JSON rather than
 * sent as defaults. The results, message and rankings serializers and every deserializer share
 * DefaultSettings, which writes all properties under camelCase names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using EltaNix.Multiplayer.DataObjects.Multiplayer;
using EltaNix.Multiplayer.DataObjects.Friends;
using EltaNix.Multiplayer.DataObjects.Leaderboards;
using EltaNix.Multiplayer.DataObjects.Messaging;

namespace EltaNix.Multiplayer.DataObjects
{
    internal static class DataObjectsFactory
    {
        /// <summary>
        /// Shared by the full serializers and all deserializers, so a change here affects both
        /// directions, e.g. property TitleId is read and written as "titleId".
        /// </summary>
        private static readonly JsonSerializerSettings DefaultSettings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        #region Serializers
        /// <summary>
        /// Serializes the game sessions information used for creating a session
        /// </summary>
        public static string CreateGameSessionObject(uint titleId, int maxPlayers, int? variant = null, OptionalParam<string> displayName = null, 
            OptionalParam<byte[]> customData = null, VisibilityLevel? visibility = null, PlayerAcl? playersCanBeRemovedBy = null)
        {
            var dataObject = new GameSession
                {
                    TitleId = titleId,
                    MaxPlayers = maxPlayers
                };

            // titleId and maxPlayers are always written, and each supplied optional argument adds
            // its name below. A null argument omits the field. A non-null OptionalParam whose
            // Value is null still writes the field, e.g. displayName = new
            // OptionalParam<string>(null) yields "displayName":null. Each name must equal the
            // property's camelCase name, or the field is dropped even when set.
            var optionalProps = new List<string> { "titleId", "maxPlayers" };

            if (variant != null)
            {
                optionalProps.Add("variant");
                dataObject.Variant = variant.Value;
            }

            if (displayName != null)
            {
                optionalProps.Add("displayName");
                dataObject.DisplayName = displayName.Value;
            }

            if (customData != null)
            {
                optionalProps.Add("customData");
                dataObject.CustomData = customData.Value;
            }

            if (visibility != null)
            {
                optionalProps.Add("visibility");
                dataObject.Visibility = visibility.Value;
            }

            if (playersCanBeRemovedBy != null)
            {
                optionalProps.Add("playersCanBeRemovedBy");
                dataObject.PlayersCanBeRemovedBy = playersCanBeRemovedBy.Value;
            }

            // A new resolver is built on every call because its filter list belongs to this call's
            // arguments. The output lists fields in the order of the class's properties, not the
            // order of this list.
            var settings = new JsonSerializerSettings { ContractResolver = new OptionalPropertiesContractResolver(optionalProps) };
            return JsonConvert.SerializeObject(dataObject, Formatting.None, settings);
        }

        public static string CreateUpdatedGameSessionObject(int? maxPlayers = null, int? variant = null, OptionalParam<string> displayName = null,
            OptionalParam<byte[]> customData = null, VisibilityLevel? visibility = null, bool? isClosed = null, bool? hasEnded = null)
        {
            // Every field is optional here, so a call with no arguments serializes to "{}".
            var dataObject = new GameSession();
            var optionalProps = new List<string>();
            if (maxPlayers.HasValue)
            {
                optionalProps.Add("maxPlayers");
                dataObject.MaxPlayers = maxPlayers.Value;
            }

            if (variant.HasValue)
            {
                optionalProps.Add("variant");
                dataObject.Variant = variant.Value;
            }

            if (displayName != null)
            {
                optionalProps.Add("displayName");
                dataObject.DisplayName = displayName.Value;
            }

            if (customData != null)
            {
                optionalProps.Add("customData");
                dataObject.CustomData = customData.Value;
            }

            if (visibility != null)
            {
                optionalProps.Add("visibility");
                dataObject.Visibility = visibility.Value;
            }

            if (isClosed != null)
            {
                optionalProps.Add("isClosed");
                dataObject.IsClosed = isClosed.Value;
            }

            if (hasEnded != null)
            {
                optionalProps.Add("hasEnded");
                dataObject.HasEnded = hasEnded.Value;
            }

            var settings = new JsonSerializerSettings { ContractResolver = new OptionalPropertiesContractResolver(optionalProps) };
            return JsonConvert.SerializeObject(dataObject, Formatting.None, settings);
        }

        public static string CreatePlayerObject(ulong? xuid = null, OptionalParam<string> gamertag = null, int? seatIndex = null,
            OptionalParam<byte[]> customData = null)
        {
            var dataObject = new Player();

            // Like the update method, nothing is required, and only the properties named in this
            // list reach the JSON.
            var optionalProps = new List<string>();
            if (xuid != null)
            {
                optionalProps.Add("xuid");
                dataObject.Xuid = xuid.Value;
            }

            if (gamertag != null)
            {
                optionalProps.Add("gamertag");
                dataObject.Gamertag = gamertag.Value;
            }

            if (seatIndex != null)
            {
                optionalProps.Add("seatIndex");
                dataObject.SeatIndex = seatIndex.Value;
            }

            if (customData != null)
            {
                optionalProps.Add("customData");
                dataObject.CustomData = customData.Value;
            }

            var settings = new JsonSerializerSettings { ContractResolver = new OptionalPropertiesContractResolver(optionalProps) };
            return JsonConvert.SerializeObject(dataObject, Formatting.None, settings);
        }

        public static string CreateGameMessageObject(ulong senderXuid, OptionalParam<byte[]> data = null)
        {
            var dataObject = new GameMessage
                {
                    SenderXuid = senderXuid
                };

            // senderXuid is always written. Json.NET writes the byte[] data as a base64 string.
            var optionalProps = new List<string> { "senderXuid" };
            if (data != null)
            {
                dataObject.Data = data.Value;
                optionalProps.Add("data");
            }

            var settings = new JsonSerializerSettings { ContractResolver = new OptionalPropertiesContractResolver(optionalProps) };
            return JsonConvert.SerializeObject(dataObject, Formatting.None, settings);
        }

        /// <summary>
        /// GameResult's Score and Time are non-nullable, so a missing value is written as 0. A
        /// missing Blob stays null and is written as null, because DefaultSettings includes nulls.
        /// An empty input serializes as {"results":[]}.
        /// </summary>
        public static string CreateGameResultsObject(IEnumerable<GameResultParams> resultsParams)
        {
            var array = new GameResultArray();
            var list = new List<GameResult>();

            foreach (var current in resultsParams)
            {
                var result = new GameResult
                    {
                        Xuid = current.Xuid,
                        Outcome = current.Outcome,
                    };

                if (current.Score != null)
                {
                    result.Score = current.Score.Value;
                }

                if (current.Time != null)
                {
                    result.Time = current.Time.Value;
                }

                if (current.Blob != null)
                {
                    result.Blob = current.Blob.Value;
                }

                list.Add(result);
            }

            array.Results = list.ToArray();

            return JsonConvert.SerializeObject(array, Formatting.None, DefaultSettings);
        }

        public static string CreateMessageObject(Message message)
        {
            // Writes the whole message with DefaultSettings, so unset reference properties appear
            // as null.
            return JsonConvert.SerializeObject(message, Formatting.None, DefaultSettings);
        }

        public static string CreateRankingsObject(IEnumerable<Ranking> rankings)
        {
            // Merges the aggregations of every ranking into one dictionary keyed by aggregation
            // verb and serializes it as a single JSON object with one property per key.
            IDictionary<AggregationVerb, Aggregation[]> array = new Dictionary<AggregationVerb, Aggregation[]>();

            foreach (var ranking in rankings)
            {
                array.Add(ranking.Aggregations);
            }

            return JsonConvert.SerializeObject(array, Formatting.None, DefaultSettings);
        }
        #endregion

        #region Deserializers
        /// <summary>
        /// Each deserializer below is a thin Json.NET call with DefaultSettings. Exceptions from
        /// malformed JSON reach the caller unchanged.
        /// </summary>
        public static GameSession CreateGameSession(string dataObject)
        {
            return JsonConvert.DeserializeObject<GameSession>(dataObject, DefaultSettings);
        }

        public static Player CreatePlayer(string dataObject)
        {
            return JsonConvert.DeserializeObject<Player>(dataObject, DefaultSettings);
        }

        public static UserClaims CreateUserClaims(string dataObject)
        {
            return JsonConvert.DeserializeObject<UserClaims>(dataObject, DefaultSettings);
        }
        
        public static FriendsForUser CreateFriendsForUser(string dataObject)
        {
            return JsonConvert.DeserializeObject<FriendsForUser>(dataObject, DefaultSettings);
        }
        
        public static GameMessageArray CreateGameMessageArray(string dataObject)
        {
            return JsonConvert.DeserializeObject<GameMessageArray>(dataObject, DefaultSettings);
        }

        public static GameMessage CreateGameMessage(string dataObject)
        {
            return JsonConvert.DeserializeObject<GameMessage>(dataObject, DefaultSettings);
        }

        public static GameSessionSummaryArray CreateGameSessionsSummaryArray(string dataObject)
        {
            return JsonConvert.DeserializeObject<GameSessionSummaryArray>(dataObject, DefaultSettings);
        }

        public static MessageResults CreateMessageResults(string dataObject)
        {
            return JsonConvert.DeserializeObject<MessageResults>(dataObject, DefaultSettings);
        }
        #endregion
    }

    /// <summary>
    /// Limits serialization to the properties whose resolved names appear in the given list, and
    /// resolves names with its own first-letter camelCase conversion.
    /// </summary>
    internal class OptionalPropertiesContractResolver : DefaultContractResolver
    {
        private readonly IEnumerable<string> _includedProperties;

        public OptionalPropertiesContractResolver(IEnumerable<string> includedProperties)
        {
            _includedProperties = includedProperties;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Filtering runs on PropertyName after ResolvePropertyName has been applied, so list
            // entries must be camelCase; "TitleId" would never match.
            return base.CreateProperties(type, memberSerialization)
                       .Where(prop => _includedProperties.Contains(prop.PropertyName))
                       .ToList();
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            return ToCamelCase(propertyName);
        }

        private static string ToCamelCase(string s)
        {
            // Lowers only the first character: "MaxPlayers" becomes "maxPlayers", and "XUID"
            // becomes "xUID". Null, empty and already-lowercase names are returned as they are.
            if (string.IsNullOrEmpty(s) || !char.IsUpper(s[0]))
            {
                return s;
            }

            string lowerString = char.ToLower(s[0], System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (s.Length > 1)
            {
                lowerString += s.Substring(1);
            }

            return lowerString;
        }
    }
}
