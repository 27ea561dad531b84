/*
 * Data contract for one status in search JSON, mapping snake_case keys to properties; equality and
 * hashing use only Id.
 */
using System;
using System.Runtime.Serialization;
using WTwitter.Model.Twitter.Json;

namespace WTwitter.Model.SearchTwitter
{
    [DataContract]
    public class Status : IEquatable<Status>
    {
        [DataMember(Name = "text")]
        public string Text { get; set; }

        [DataMember(Name = "from_user")]
        public string UserName { get; set; }

        /// <summary>
        /// Nullable, so a missing or null from_user_id stays null instead of becoming zero.
        /// </summary>
        [DataMember(Name = "from_user_id")]
        public Nullable<long> FromUserId { get; set; }

        [DataMember(Name = "id")]
        public long Id { get; set; }

        /// <summary>
        /// Kept as the raw JSON string; it is not parsed here.
        /// </summary>
        [DataMember(Name = "created_at")]
        public string CreatedAtString { get; set; }
        
        [DataMember(Name = "profile_image_url")]
        public string ProfileImageUrl { get; set; }

        [DataMember(Name = "to_user_id")]
        public Nullable<long> ToUserId { get; set; }

        [DataMember(Name = "to_user")]
        public string ToUser { get; set; }

        [DataMember(Name = "source")]
        public string Source { get; set; }

        /// <summary>
        /// Two statuses with the same Id are equal even if other fields differ, which matches
        /// GetHashCode.
        /// </summary>
        public bool Equals(Status other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        
        /// <summary>
        /// E.g. UserName "bob" with Id 42 gives "bob:42".
        /// </summary>
        public override string ToString()
        {
            return UserName + ":" + Id.ToString();
        }
    }
}
