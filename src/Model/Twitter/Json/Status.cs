/*
 * Shape of one status in the API's JSON answer. Each DataMember Name is the JSON key, so a
 * property may be renamed freely, but its Name must keep the API's spelling.
 */
using System.Runtime.Serialization;

namespace WTwitter.Model.Twitter.Json
{
    /// <summary>
    /// Twitter APIのステータス情報
    /// </summary>
    [DataContract]
    public class Status
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }

        /// <summary>
        /// Kept as the API's raw date text; this class does no parsing of it.
        /// </summary>
        [DataMember(Name = "created_at")]
        public string CreatedAtString { get; set; }

        [DataMember(Name = "source")]
        public string Source { get; set; }

        [DataMember(Name = "truncated")]
        public bool Truncated { get; set; }

        [DataMember(Name = "favorited")]
        public bool Favorited { get; set; }

        /// <summary>
        /// Nullable, so that a status replying to nothing, which the API sends as null, stays
        /// distinct from a reply to id 0.
        /// </summary>
        [DataMember(Name = "in_reply_to_status_id")]
        public long? InReplyToStatusId { get; set; }

        [DataMember(Name = "in_reply_to_user_id")]
        public long? InReplyToUserId { get; set; }

        [DataMember(Name = "in_reply_to_screen_name")]
        public string InReplyToScreenName { get; set; }

        [DataMember(Name = "user")]
        public User User { get; set; }
    }
}
