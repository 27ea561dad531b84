/*
 * View model for one timeline entry, exposing the wrapped ITimelineItem's data for binding
 * together with the per-item commands. Reply and retweet open a submit panel showing the
 * conversation from TimelineItemVMCache in ascending order, and a mail reply opens one with only
 * this item. Other commands mute the author, list the author's cached items or toggle favorite.
 * Each command is created on first access and then reused. The relative age text is computed in
 * Update, which runs from the constructor and must be called again to refresh it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WTwitter.Model.Filters;
using WTwitter.Model.Framework;
using WTwitter.Model.Framework.TextSplitter;
using WTwitter.Model.Twitter;
using WTwitter.Model.UserData;
using WTwitter.ViewModel.Utility;

namespace WTwitter.ViewModel
{
	public class TimelineItemViewModel : ViewModelBase, IEquatable<TimelineItemViewModel>
	{
		public TimelineItemViewModel(ITimelineItem item, AuthInfo info) : base("")
		{
			_item = item;
			_authInfo = info;
			_userVM = new UserViewModel(item.User, _authInfo.User);
			// Records when this view model was created, exposed as ShownToTimeline; this is not
			// the item's own creation time.
			_shownToTimeline = DateTime.Now;
			// Fills RelativeTimeString immediately so the first binding already has a value.
			Update();
		}
		#region Command

		public RelayCommand ReplyCommand
		{
			get
			{
				if (_replyCommand == null)
				{
					_replyCommand = new RelayCommand(OnReplyCommandRequested);
				}

				return _replyCommand;
			}
		}

		private void OnReplyCommandRequested(object parameter)
		{
			// Reply and retweet build the same ascending conversation timeline and differ only in
			// how the submit panel's text is prefilled.
			var timelineItems = TimelineItemVMCache.Instance.GetSequenceOfConversation(this).ToList();
			var vm = new SubmitPanelViewModel(_authInfo, Item, new TimelineViewModel("", timelineItems, ListSortDirection.Ascending));
			vm.SetTextToReply();
			ViewConnector.Instance.Show(vm);
		}

		public RelayCommand RTCommand
		{
			get
			{
				if (_RTCommand == null)
				{
					_RTCommand = new RelayCommand(OnRTCommandRequested);
				}

				return _RTCommand;
			}
		}

		private void OnRTCommandRequested(object parameter)
		{
			var timelineItems = TimelineItemVMCache.Instance.GetSequenceOfConversation(this).ToList();
			var vm = new SubmitPanelViewModel(_authInfo, Item, new TimelineViewModel("", timelineItems, ListSortDirection.Ascending));
			vm.SetTextToReTweet();
			ViewConnector.Instance.Show(vm);
		}

		public RelayCommand ReplyToMailCommand
		{
			get
			{
				if (_replyToMailCommand == null)
				{
					_replyToMailCommand = new RelayCommand(OnReplyToMailRequested);
				}
				return _replyToMailCommand;
			}
		}

		private void OnReplyToMailRequested(object parameter)
		{
			// Only this item is shown as context, not the whole conversation.
			var vm = new SubmitPanelViewModel(_authInfo, Item, new TimelineViewModel("", new[] { this }));
			vm.SetTextToMail();
			ViewConnector.Instance.Show(vm);
		}

		public RelayCommand SetNgUserCommand
		{
			get
			{
				if (_setNgUserCommand == null)
				{
					_setNgUserCommand = new RelayCommand(OnSetNgUserRequested);
				}
				return _setNgUserCommand;
			}
		}

		private void OnSetNgUserRequested(object parameter)
		{
			// Adds the author's screen name both to the option settings, keyed as
			// FilterTargetType.Id, and to the shared NgFilterById instance.
			Option.Instance.AddNg(WTwitter.Model.UserData.FilterTargetType.Id, Item.User.ScreenName);
			NgFilterById.Common.AddNg(Item.User.ScreenName);
		}

		public RelayCommand ShowUsersAllItemCommand
		{
			get
			{
				if (_showUsersAllItemCommand == null)
				{
					_showUsersAllItemCommand = new RelayCommand(OnShowUsersAllItem);
				}

				return _showUsersAllItemCommand;
			}
		}

		private void OnShowUsersAllItem(object parameter)
		{
			// Items are looked up by screen name (Name), not by numeric user id.
			var vm = new TimelineViewModel("", TimelineItemVMCache.Instance.GetAllItemsOf(this.Name));
			ViewConnector.Instance.Show(vm);
		}

		public RelayCommand ToggleFavoriteCommand
		{
			get
			{
				if (_toggleFavoriteCommand == null)
				{
					_toggleFavoriteCommand = new RelayCommand(OnToggleFavorite);
				}
				return _toggleFavoriteCommand;
			}
		}

		private void OnToggleFavorite(object parameter)
		{
			// Only regular statuses can be favorited, so direct messages and other item types are
			// ignored.
			if (_item.Type != ItemType.TwitterStatus)
			{
				return;
			}

			var flag = this.Favorited;
			// Asks for the opposite of the current state and receives the resulting value;
			// notification fires only when that value differs from the one read before, for
			// example false before and true after.
			var actual = (_item as TwitterItem).RequestToChangeFavoritedValue(!this.Favorited, _authInfo);
			if (actual != flag)
			{
				OnPropertyChanged("Favorited");
			}
		}
		#endregion

		#region Propaties

		public string TypeOfSourceTimeline
		{
			get { return _item.TypeOfSourceTimeline; }
		}
		public ITimelineItem Item
		{
			get { return _item; }
		}

		public long Id
		{
			get { return _item.Id; }
		}

		public UserViewModel User
		{
			get { return _userVM; }
		}

		public long? InReplyTo
		{
			get { return _item.InReplyTo; }
		}

		public string Text
		{
			get { return _item.Text; }
		}

		public string Name
		{
			get { return _item.User.ScreenName; }
		}

		public string ProfileImageUrl
		{
			get { return _item.User.ProfileImageUrl; }
		}

		public DateTime CreatedAt
		{
			get
			{
				return _item.CreatedAt;
			}
		}

		public string CreatedAtString
		{
			get
			{
				if (string.IsNullOrEmpty(_createdAtString))
				{
					// Formatted once in local time, for example "2010/05/01 09:30:00", and then
					// cached.
					_createdAtString = CreatedAt.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
				}
				return _createdAtString;
			}
		}

		public string RelativeTimeString
		{
			get
			{
				return _relativeTimeString;
			}
			private set
			{
				if (_relativeTimeString != value)
				{
					_relativeTimeString = value;
					OnPropertyChanged("RelativeTimeString");
				}
			}
		}
		public bool Favorited
		{
			get { return _item.Favorited; }
		}
		public List<TextComponent> TextComponents
		{
			get { return _item.TextComponents; }
		}
		public string DetailDescription
		{
			get { return _item.DetailDescription; }
		}

		public string UserUrl
		{
			get { return _item.User.UserUrl; }
		}

		public RelayCommand[] Commands
		{
			get;
			private set;
		}

		public DateTime ShownToTimeline
		{
			get { return _shownToTimeline; }
		}

		public CachedBitmapImage ProfileImage
		{
			get
			{
				if (_profileImage == null)
				{
					// Created on first read and reused afterward, so a later change of
					// ProfileImageUrl is not picked up.
					_profileImage = new CachedBitmapImage(ProfileImageUrl);
				}
				return _profileImage;
			}
		}
		#endregion

		#region ToString

		public override string ToString()
		{
			return "TimelineItemViewModel:" + Id.ToString();
		}

		#endregion

		public void Update()
		{
			var now = DateTime.Now;
			var diff = now - CreatedAt;

			// Only the largest non-zero unit is shown: 1 day 3 hours gives "1日前" and 2 hours 5
			// minutes gives "2時間前". This depends on Days being tested before the 0–23 Hours
			// component.
			if (diff.Days > 0)
			{
				RelativeTimeString = string.Format("{0}日前", diff.Days);
				return;
			}
			if (diff.Hours > 0)
			{
				RelativeTimeString = string.Format("{0}時間前", diff.Hours);
				return;
			}
			if (diff.Minutes > 0)
			{
				RelativeTimeString = string.Format("{0}分前", diff.Minutes);
				return;
			}

			// A creation time in the future makes every component negative, so the result falls
			// through to "0秒前" instead of a negative count.
			if (diff.Seconds > 0)
			{
				RelativeTimeString = string.Format("{0}秒前", diff.Seconds);
			}
			else
			{
				RelativeTimeString = "0秒前";
			}
		}

		public bool Equals(TimelineItemViewModel other)
		{
			// Equality is delegated to the wrapped item, so two view models over equal timeline
			// items compare equal.
			return Item.Equals(other.Item);
		}

		#region Private Fields

		private ITimelineItem _item;
		private AuthInfo _authInfo;
		private string _createdAtString;
		private string _relativeTimeString;
		private UserViewModel _userVM;
		private RelayCommand _replyCommand;
		private RelayCommand _RTCommand;
		private RelayCommand _replyToMailCommand;
		private RelayCommand _setNgUserCommand;
		private RelayCommand _showUsersAllItemCommand;
		private RelayCommand _toggleFavoriteCommand;
		private DateTime _shownToTimeline;
		private CachedBitmapImage _profileImage;

		#endregion
	}
}
