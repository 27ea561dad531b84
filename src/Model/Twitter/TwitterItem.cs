/*
 * Wraps a deserialized Twitter status as a timeline item, forwarding most properties to the status
 * and deriving display values from it. Text, Source, CreatedAt, TextComponents and
 * DetailDescription are computed on first read and cached in fields, so later reads reuse them.
 * TextComponents is built from the decoded Text. The favourite flag is changed through
 * RequestToChangeFavoritedValue, which calls the favourites API and then updates the wrapped
 * status.
 */
using System;
using System.Collections.Generic;
using WTwitter.Model.Framework;
using WTwitter.Model.Framework.TextSplitter;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Twitter
{
    public class TwitterItem : ITimelineItem
    {
        private string _source;

        private string _text;
        private DateTime? _createdAt = null;
        private Status _item;
        /// <summary>
        /// Created once in the constructor from the status's user, so every read of User returns
        /// the same wrapper.
        /// </summary>
        private IUser _user;

        private string _detailDescription;
        private List<TextComponent> _textComponent;

        public TwitterItem(Status item)
        {
            _item = item;
            _user = new TwitterUser(_item.User);
        }

        #region ITimelineItem Members
        public ItemType Type
        {
            get { return ItemType.TwitterStatus; }
        }

        public string TypeOfSourceTimeline
        {
            get
            {
                return "Twitter";
            }
        }

        public long Id
        {
            get
            {
                return _item.Id;
            }
        }

        /// <summary>
        /// Returns the same value as InReplyToStatusId.
        /// </summary>
        public Nullable<long> InReplyTo
        {
            get
            {
                return _item.InReplyToStatusId;
            }
        }

        public IUser User
        {
            get
            {
                return _user;
            }
        }

        public string Text
        {
            get
            {
                // The cache check is IsNullOrEmpty, so an empty decoded text is decoded again on
                // each read; HTML entities such as &amp; become &.
                if (string.IsNullOrEmpty(_text))
                {
                    _text = System.Web.HttpUtility.HtmlDecode(_item.Text);
                }
                return _text;
            }
        }

        public DateTime CreatedAt
        {
            get
            {
                // Parsed once from the raw created_at string; later reads return the stored value.
                if (_createdAt == null)
                {
                    _createdAt = Json.DateTimeConverter.StringToDateTime(CreatedAtString);
                }
                return (DateTime)_createdAt;
            }
        }

        public List<TextComponent> TextComponents
        {
            get
            {
                if (_textComponent == null)
                {
                    // Splits the HTML-decoded Text, so entity-encoded characters are already plain
                    // when the splitter sees them.
                    _textComponent = Framework.TextSplitter.Splitter.Split(Text);
                }
                return _textComponent;
            }
        }
        #endregion

        #region Json.Status methods
        public bool Favorited
        {
            get
            {
                return _item.Favorited;
            }
            private set
            {
                _item.Favorited = value;
            }
        }

        public Nullable<long> InReplyToUserId
        {
            get
            {
                return _item.InReplyToUserId;
            }
        }

        public Nullable<long> InReplyToStatusId
        {
            get
            {
                return _item.InReplyToStatusId;
            }
        }

        public string InReplyToScreenName
        {
            get
            {
                return _item.InReplyToScreenName;
            }
        }

        private string CreatedAtString
        {
            get
            {
                return _item.CreatedAtString;
            }
        }

        public string Source
        {
            get
            {
                if (string.IsNullOrEmpty(_source))
                {
                    // URL-decoded once and cached; like Text, an empty result is decoded again on
                    // each read.
                    _source = System.Web.HttpUtility.UrlDecode(_item.Source);
                }

                return _source;
            }
        }

        public bool Truncated
        {
            get
            {
                return _item.Truncated;
            }
        }
        #endregion

        public string DetailDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_detailDescription))
                {
                    // Format index 0 is the newline and indexes 1 to 10 are the values, giving
                    // lines such as "Id: 42" then "ScreenName: bob". A null reply id prints as an
                    // empty value. The string is cached, so a later favourite change is not shown
                    // here.
                    _detailDescription =
                        string.Format(
                            "Id: {1}{0}ScreenName: {2}{0}Name: {3}{0}CreatedAt: {4}{0}Source: {5}{0}InReplyToStatusId: {6}{0}" +
                            "InReplyToScreenName: {7}{0}InReplyToUserId: {8}{0}Favorited: {9}{0}Truncated: {10}{0}",
                            Environment.NewLine, Id, User.ScreenName, User.Name, CreatedAtString,
                            Source, InReplyToStatusId.ToString(), InReplyToScreenName, InReplyToUserId.ToString(),
                            Favorited.ToString(), Truncated.ToString());
                }

                return _detailDescription;
            }
        }

        /// <summary>
        /// Calls the create or destroy favourites API for this Id, then stores the requested flag
        /// in the wrapped status; if the call throws, the flag stays unchanged. The return value
        /// always equals the favorited argument.
        /// </summary>
        public bool RequestToChangeFavoritedValue(bool favorited, AuthInfo info)
        {
            if (favorited)
            {
                FavoritesMethod.Create(Id, info);
            }
            else
            {
                FavoritesMethod.Destroy(Id, info);
            }
            _item.Favorited = favorited;
            return _item.Favorited;
        }

        /// <summary>
        /// Items are equal when their Ids match, whatever their source type.
        /// </summary>
        public bool Equals(ITimelineItem other)
        {
            return Id == other.Id;
        }
    }
}
