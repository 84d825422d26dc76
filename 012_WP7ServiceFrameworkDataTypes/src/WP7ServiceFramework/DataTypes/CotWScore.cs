/*
 * Describes one user's ranked score entry for a CotW, with an opaque byte payload, as a
 * serializable data contract.
 */
using System.Runtime.Serialization;

namespace WP7ServiceFramework.DataTypes
{
    [DataContract]
    public class CotWScore
    {
        /// <summary>
        /// The user is held in the wrapper type, so it serializes as a nested contract, not a bare
        /// Guid.
        /// </summary>
        [DataMember]
        public ChickenGuid UserId { get; set; }
        [DataMember]
        public int CotWId { get; set; }
        [DataMember]
        public long Score { get; set; }
        [DataMember]
        public int Rank { get; set; }
        [DataMember]
        public byte[] Blob { get; set; }
    }
}
