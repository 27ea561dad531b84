/*
 * A fixed set of nine templates, each pairing a timeline type with a display name and an API URL.
 * The private constructor makes these static fields the only instances. Generator turns a template
 * into a new setting of the class its type needs, copying the name and URL and adding fixed start
 * values.
 */
using System.Collections.Generic;
using WTwitter.Model.Framework;

namespace WTwitter.Model.UserData
{
    /// <summary>
    /// タイムライン設定のひな形。TimelineTypeの種類ごとに一つある
    /// </summary>
    public sealed class TimelineSettingTemplate
    {
        #region Templates

        public static readonly TimelineSettingTemplate Public = new TimelineSettingTemplate(TimelineType.Public, "Public", "https://api.twitter.com/1/statuses/public_timeline.json");
        public static readonly TimelineSettingTemplate Home = new TimelineSettingTemplate(TimelineType.Home, "Home", "https://api.twitter.com/1/statuses/home_timeline.json");
        public static readonly TimelineSettingTemplate Friends = new TimelineSettingTemplate(TimelineType.Friends, "Friends", "https://api.twitter.com/1/statuses/friends_timeline.json");
        public static readonly TimelineSettingTemplate User = new TimelineSettingTemplate(TimelineType.User, "User", "https://api.twitter.com/1/statuses/user_timeline.json");
        public static readonly TimelineSettingTemplate Mentions = new TimelineSettingTemplate(TimelineType.Mentions, "Mentions", "https://api.twitter.com/1/statuses/mentions.json");
        public static readonly TimelineSettingTemplate Messages = new TimelineSettingTemplate(TimelineType.Messages, "Messages", "https://api.twitter.com/1/direct_messages.json");
        public static readonly TimelineSettingTemplate MessagesSent = new TimelineSettingTemplate(TimelineType.MessagesSent, "MessagesSent", "https://api.twitter.com/1/direct_messages/sent.json");
        public static readonly TimelineSettingTemplate Favorites = new TimelineSettingTemplate(TimelineType.Favorites, "Favorites", "https://api.twitter.com/1/favorites.json");
        /// <summary>
        /// Search passes null, which Generator copies into the new setting's Url.
        /// </summary>
        public static readonly TimelineSettingTemplate Search = new TimelineSettingTemplate(TimelineType.Search, "Search", null);

        /// <summary>すべてのひな形</summary>
        public static IEnumerable<TimelineSettingTemplate> Templates
        {
            // Reading this static property first runs the static field initializers, so none of
            // the nine entries is null. A new array is built on every read.
            get { return new[] { Public, Home, Friends, User, Mentions, Messages, MessagesSent, Favorites, Search }; }
        }

        #endregion

        #region Constructor

        private TimelineSettingTemplate(TimelineType type, string name, string url)
        {
            Type = type;
            Name = name;
            _url = url;
        }

        #endregion

        #region Properties

        public TimelineType Type { get; private set; }

        /// <summary>表示名。新しい設定の名前にもなる</summary>
        public string Name { get; private set; }

        #endregion

        /// <summary>
        /// このひな形から新しいタイムライン設定を作る。認証が要らないのはPublicとSearchだけ
        /// </summary>
        public TimelineSetting Generator()
        {
            TimelineSetting setting;
            // Messages and MessagesSent share DirectMessageSetting. Search gets a
            // SearchTimelineSetting with an empty search text rather than null. Every other type,
            // Home or Favorites for instance, gets the base class.
            switch (Type)
            {
                case TimelineType.Messages:
                case TimelineType.MessagesSent:
                    setting = new DirectMessageSetting();
                    break;
                case TimelineType.Search:
                    setting = new SearchTimelineSetting { SearchText = "" };
                    break;
                default:
                    setting = new TimelineSetting();
                    break;
            }
            setting.Name = Name;
            setting.Url = _url;
            // Traced: for Home both tests are true, so sign-in is required. For Search the second
            // test is false, and for Public the first is, so both give false.
            setting.IsAuthRequired = Type != TimelineType.Public && Type != TimelineType.Search;
            // Every type gets the same start values: 20 items on the first read and a refresh
            // every 5 minutes.
            setting.StartupReadCount = 20;
            setting.UpdateInterval = 5;
            return setting;
        }

        #region Private Fields

        /// <summary>
        /// Not exposed as a property; the settings that Generator makes are the only place this URL
        /// reaches.
        /// </summary>
        private string _url;

        #endregion
    }
}
