/*
 * Data contract for a JSON object carrying remaining hits, an hourly limit and a reset time, the
 * last both as a string and as a count of seconds.
 */
using System.Runtime.Serialization;

namespace WTwitter.Model.Twitter.Json
{
    [DataContract]
    public class Hash
    {
        [DataMember(Name = "remaining_hits")]
        public int RemainingHits { get; set; }

        [DataMember(Name = "hourly_limit")]
        public int HourlyLimit { get; set; }

        [DataMember(Name = "reset_time")]
        public string ResetTimeString { get; set; }

        [DataMember(Name = "reset_time_in_seconds")]
        public int ResetTimeInSeconds { get; set; }
    }
}
