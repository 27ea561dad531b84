/*
 * Data contract for a search API JSON response that maps its results array to a list of Status
 * objects.
 */
using System.Collections.Generic;
using WTwitter.Model.Utility;
using WTwitter.Model.Framework;

namespace WTwitter.Model.SearchTwitter
{
    [System.Runtime.Serialization.DataContract]
    public class SearchResult
    {
        [System.Runtime.Serialization.DataMember(Name = "results")]
        public List<Status> Results { get; set; }
    }
}
