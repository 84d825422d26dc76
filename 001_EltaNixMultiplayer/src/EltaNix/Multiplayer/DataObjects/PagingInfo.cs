/*
 * JSON paging data holding a continuation token string and a total item count.
 */
using Newtonsoft.Json;

namespace EltaNix.Multiplayer.DataObjects
{
    [JsonObject]
    public class PagingInfo
    {
        public string ContinuationToken { get; set; }
       
        public int TotalItems { get; set; }
    }
}
