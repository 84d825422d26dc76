/*
 * Packages a list of global score entries with total count and paging numbers, in the same shape
 * as the CotW response.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WP7ServiceFramework.DataTypes
{
    [DataContract]
    public class GlobalScoresResponse
    {
        [DataMember] public List<GlobalScore> GlobalScores { get; set; }
        [DataMember] public int TotalRecords { get; set; }
        [DataMember] public int PageSize { get; set; }
        [DataMember] public int PageNumber { get; set; }
    }
}
