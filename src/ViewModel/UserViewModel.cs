/*
 * Wraps a user for display and derives that user's relationship to the signed-in client user. The
 * follow flags are computed once in the constructor from the client user's follower and following
 * id collections. FriendType and IsFriend are derived from those two flags.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WTwitter.Model.Framework;
using WTwitter.ViewModel.Utility;

namespace WTwitter.ViewModel
{
	public sealed class UserViewModel : ViewModelBase, IEquatable<UserViewModel>
	{
		#region Constructor

		public UserViewModel(IUser user, IUser clientUser) : base(user.ScreenName)
		{
			_user = user;
			_clientUser = clientUser;
			// A user without an Id keeps both flags false, so FriendType reports None.
			if (_user.Id != null)
			{
				IsFollowed = _clientUser.FollowersIds.Contains((long)_user.Id);
				IsFollowing = _clientUser.FollowingIds.Contains((long)_user.Id);
			}
		}

		#endregion

		public IUser User
		{
			get { return _user; }
		}
		public long? Id
		{
			get { return _user.Id;}
		}
		public string ScreenName
		{
			get
			{
				return _user.ScreenName;
			}
		}
		public string Name
		{
			get
			{
				return _user.Name;
			}
		}
		public string ProfileImageUrl
		{
			get
			{
				return _user.ProfileImageUrl;
			}
		}

		public CachedBitmapImage ProfileImage
		{
			get
			{
				if (_profileImage == null)
				{
					_profileImage = new CachedBitmapImage(ProfileImageUrl);
				}
				return _profileImage;
			}
		}

		public FriendType FriendType
		{
			get
			{
				// Following and followed gives Friend, following only gives Following, followed
				// only gives Followed, and neither gives None.
				if (IsFollowing)
				{
					if (IsFollowed)
					{
						return FriendType.Friend;
					}
					else
					{
						return FriendType.Following;
					}
				}
				else
				{
					if (IsFollowed)
					{
						return FriendType.Followed;
					}
				}
				return FriendType.None;
			}
		}

		public string Description
		{
			get
			{
				return _user.Description;
			}
		}

		public bool IsFollowing
		{
			get;
			private set;
		}

		public bool IsFollowed
		{
			get;
			private set;
		}

		public bool IsFriend
		{
			get
			{
				return IsFollowed && IsFollowing;
			}
		}
		public bool Equals(UserViewModel other)
		{
			// Users are equal when their screen names match exactly, using an ordinal,
			// case-sensitive comparison.
			return ScreenName.Equals(other.ScreenName);
		}

		#region Private Fields

		private IUser _user, _clientUser;
		private CachedBitmapImage _profileImage;

		#endregion
	}
}
