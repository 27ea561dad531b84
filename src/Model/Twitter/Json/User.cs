/*
 * Data contract for a Twitter user object in JSON, with each property bound to the snake_case key
 * named in its DataMember. Following is nullable, so a missing or null value stays null instead of
 * becoming false.
 */
using System.Runtime.Serialization;

namespace WTwitter.Model.Twitter.Json
{
    /// <summary>
    /// Twitter APIのユーザ情報
    /// </summary>
    [DataContract]
    public class User
    {
        [DataMember(Name="id")]
        public long Id { get; set; }

        [DataMember(Name = "screen_name")]
        public string ScreenName { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name="profile_image_url")]
        public string ProfileImageUrl { get; set; }

        [DataMember(Name="following")]
        public bool? Following { get; set; }
    }
}
