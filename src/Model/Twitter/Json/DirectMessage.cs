/*
 * Data contract for a direct message received as JSON, mapping the snake_case field names onto
 * properties. The sender and recipient are nested User objects. The creation time is kept as the
 * raw string and is not parsed here.
 */
using System.Runtime.Serialization;

namespace WTwitter.Model.Twitter.Json
{
    /// <summary>
    /// Under DataContract, only members marked DataMember take part in serialization.
    /// </summary>
    [DataContract]
    public class DirectMessage
    {
        /// <summary>Id</summary>
        [DataMember(Name = "id")]
        public long Id { get; set; }
        /// <summary>送り主のId</summary>
        [DataMember(Name = "sender_id")]
        public long SenderId { get; set; }
        /// <summary>送り主の ScreenName</summary>
        [DataMember(Name = "sender_screen_name")]
        public string SenderScreenName { get; set; }
        /// <summary>宛先のId</summary>
        [DataMember(Name = "recipient_id")]
        public long RecipientId { get; set; }
        /// <summary>宛先のScreenName</summary>
        [DataMember(Name = "recipient_screen_name")]
        public string RecipientScreenName { get; set; }
        /// <summary>投稿時刻</summary>
        [DataMember(Name = "created_at")]
        public string CreatedAtString { get; set; }
        /// <summary>メッセージ</summary>
        [DataMember(Name = "text")]
        public string Text { get; set; }
        /// <summary>送り主</summary>
        [DataMember(Name = "sender")]
        public User Sender { get; set; }
        /// <summary>宛先</summary>
        [DataMember(Name = "recipient")]
        public User Recipient { get; set; }
    }
}
