/*
 * Wraps one Status from the search API as an ITimelineItem. Derived values are computed on first
 * access and cached in fields: the HTML-decoded text and source, the parsed creation time, the
 * split text components and the detail string. Values the search API does not supply here, the
 * reply target and the favorite state, are fixed to null and false. Two items are equal when their
 * Ids match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using WTwitter.Model.Framework;
using WTwitter.Model.Framework.TextSplitter;
using WTwitter.Model.SearchTwitter;
using System.Web;

namespace WTwitter.Model.SearchTwitter
{
    /// <summary>
    /// 一つのTwitter投稿を表すクラス
    /// </summary>
    internal class SearchTwitterItem : ITimelineItem, IEquatable<ITimelineItem>
    {
        private Status _item;
        private string _text;
        private DateTime? _createdAt = null;
        private string _detailDescription;
        private string _source;
        private List<TextComponent> _textComponents;

        private IUser _user;

        public SearchTwitterItem(Status item)
        {
            _item = item;
            // The user is built once from the same Status, so User and this item describe the same
            // post.
            _user = new SearchTwitterUser(item);
        }

        #region ITimelineItem Members

        public ItemType Type { get { return ItemType.SearchTwitter; } }

        public string TypeOfSourceTimeline { get { return "Twitter Search API"; } }

        public long Id
        {
            get { return _item.Id; }
        }

        public IUser User { get { return _user; } }

        public long? InReplyTo
        {
            // This item type has no reply target, so the value is always null.
            get { return null; }
        }

        public string Text
        {
            get
            {
                // HTML entities such as &amp; are decoded into plain characters once, and the
                // cached string is returned afterwards.
                if (String.IsNullOrEmpty(_text))
                {
                    _text = HttpUtility.HtmlDecode(_item.Text);
                }
                return _text;
            }
        }

        public DateTime CreatedAt
        {
            get
            {
                if (_createdAt == null)
                {
                    // The en-US culture lets English day and month abbreviations parse on any
                    // machine culture. ParseExact throws FormatException if CreatedAtString does
                    // not match the pattern, and nothing is cached in that case.
                    _createdAt = DateTime.ParseExact(CreatedAtString, "ddd, dd MMM yyyy HH:mm:ss zzzz", CultureInfo.GetCultureInfoByIetfLanguageTag("en-us"));
                }

                return _createdAt.Value;
            }
        }

        public string CreatedAtString
        {
            get
            {
                return _item.CreatedAtString;
            }
        }

        public long? ToUserId
        {
            get { return _item.ToUserId; }
        }

        public string ToUser
        {
            get { return _item.ToUser; }
        }

        public string Source
        {
            get
            {
                if (String.IsNullOrEmpty(_source))
                {
                    _source = HttpUtility.HtmlDecode(_item.Source);
                }
                return _source;
            }
        }

        public List<TextComponent> TextComponents
        {
            get
            {
                if (_textComponents == null)
                {
                    // Splits the HTML-decoded text, so entities such as &amp; are already plain
                    // characters when components are built.
                    _textComponents = Splitter.Split(this.Text);
                }
                return _textComponents;
            }
        }

        public string DetailDescription
        {
            get
            {
                if (String.IsNullOrEmpty(_detailDescription))
                {
                    // Placeholder {0} is Environment.NewLine, so each of the eight fields ends
                    // with a line break, including the last one; a null ToUserId formats as an
                    // empty string.
                    _detailDescription =
                    String.Format(
                    "Id: {1}{0}" +
                    "ScreenName: {2}{0}" +
                    "Name: {3}{0}" +
                    "FromUserId: {4}{0}" +
                    "CreatedAt: {5}{0}" +
                    "Source: {6}{0}" +
                    "ToUser: {7}{0}" +
                    "ToUserId: {8}{0}",
                    Environment.NewLine,
                    Id,
                    User.ScreenName,
                    User.Name,
                    User.Id.ToString(),
                    CreatedAtString,
                    Source,
                    ToUser,
                    ToUserId.ToString());
                }
                return _detailDescription;
            }
        }

        public bool Favorited
        {
            get
            {
                //検索APIではfavorited情報を取得できない
                return false;
            }
        }

        #endregion

        #region IEquatable<ITimelineItem> Members

        /// <summary>
        /// Equality looks at Id only, so two items with the same Id compare equal even when they
        /// are different ITimelineItem implementations.
        /// </summary>
        public bool Equals(ITimelineItem other)
        {
            return Id == other.Id;
        }

        #endregion
    }
}
