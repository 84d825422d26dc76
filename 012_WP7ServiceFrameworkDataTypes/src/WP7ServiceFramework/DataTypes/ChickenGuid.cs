/*
 * Wraps a Guid in a data contract so it serializes as a nested object with one member.
 */
using System;
using System.Runtime.Serialization;

namespace WP7ServiceFramework.DataTypes
{
    [DataContract]
    public class ChickenGuid
    {
        [DataMember]
        public Guid Guid { get; set; }
    }
}
