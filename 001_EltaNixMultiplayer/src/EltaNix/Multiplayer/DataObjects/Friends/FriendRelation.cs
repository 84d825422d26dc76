using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Friends
{
    /// <summary>
    /// Enum detailing what type a relationship is.
    /// None, anyfriend, mutualfriend, friendRequester, and friendrequestee respectively.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FriendRelation
    {
        /// <summary>
        /// These serialize by name, so keep the spelling; None is also the default value.
        /// </summary>
        None, AnyFriend, MutualFriend, FriendRequester, FriendRequestee
    }
}
