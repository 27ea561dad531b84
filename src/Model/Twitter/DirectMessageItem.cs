/*
 * Adapts a deserialized direct message to the ITimelineItem shape the timelines use. The
 * constructor wraps the sender as a TwitterUser and splits the HTML-decoded text into components.
 * The plain text, the detail description and the parsed creation time are computed on first read
 * and cached. The reply target is always null and favorite state is always false.
 */
using System;
using System.Collections.Generic;
using WTwitter.Model.Framework;
using WTwitter.Model.Framework.TextSplitter;
using WTwitter.Model.Twitter.Json;

namespace WTwitter.Model.Twitter
{
	class DirectMessageItem : ITimelineItem
	{
		public DirectMessageItem(DirectMessage item)
		{
			_item = item;
			_user = new TwitterUser(item.Sender);
			_textComponent = Splitter.Split(System.Web.HttpUtility.HtmlDecode(item.Text));
		}

		#region Propaties

		public ItemType Type
		{
			get { return ItemType.DirectMessage; }
		}

		public string TypeOfSourceTimeline
		{
			get
			{
				return "DirectMessage";
			}
		}

		public long Id
		{
			get { return _item.Id; }
		}

		public long? InReplyTo
		{
			get { return null; }
		}

		public string Text
		{
			get
			{
				if (string.IsNullOrEmpty(_text))
				{
					// An empty decoded result is not cached, so an empty message is decoded again
					// on every read.
					_text = System.Web.HttpUtility.HtmlDecode(_item.Text);
				}
				return _text;
			}
		}

		public List<TextComponent> TextComponents
		{
			get { return _textComponent; }
		}

		public string DetailDescription
		{
			get
			{
				if (string.IsNullOrEmpty(_detailDescription))
				{
					// Builds four lines, each ending in Environment.NewLine, for example "Id: 5"
					// then "ScreenName: ..."; index 0 is the line break and indexes 1 to 4 are the
					// values.
					_detailDescription = string.Format(
						"Id: {1}{0}" +
						"ScreenName: {2}{0}" +
						"Name: {3}{0}" +
						"CreatedAt: {4}{0}",
						Environment.NewLine,
						Id, User.ScreenName, User.Name,
						CreatedAtString);
				}
				return _detailDescription;
			}
		}

		public DateTime CreatedAt
		{
			get
			{
				if (_createdAt == null)
				{
					_createdAt = DateTimeConverter.StringToDateTime(CreatedAtString);
				}

				return (DateTime)_createdAt;
			}
		}

		public bool Favorited
		{
			get
			{
				return false;
			}
		}

		public IUser User
		{
			get { return _user; }
		}

		public string CreatedAtString
		{
			get { return _item.CreatedAtString; }
		}

		#endregion

		#region IEquatable<ITimelineItem> Members

		public bool Equals(ITimelineItem other)
		{
			// Items from different source timelines never compare equal even with the same Id,
			// because the constant "DirectMessage" must match as well.
			return TypeOfSourceTimeline == other.TypeOfSourceTimeline && Id == other.Id;
		}

		#endregion

		#region Private Fields

		private Json.DirectMessage _item;
		private string _text;
		private List<TextComponent> _textComponent;
		private string _detailDescription;
		private DateTime? _createdAt;
		private IUser _user;

		#endregion
	}
}
