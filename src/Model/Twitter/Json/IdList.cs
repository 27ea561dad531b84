/*
 * Data contract for a JSON page of ids with next and previous cursors; SocialGraphMethod reads
 * only Ids.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WTwitter.Model.Twitter.Json
{
    [DataContract]
    public class IdList
    {
        [DataMember(Name = "ids")]
        public List<long> Ids { get; set; }

        [DataMember(Name = "next_cursor")]
        public long NextCursor { get; set; }

        [DataMember(Name = "previous_cursor")]
        public long PreviousCursor { get; set; }
    }
}
