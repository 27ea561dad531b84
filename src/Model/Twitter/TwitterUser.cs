/*
 * Adapts a deserialized Twitter user to IUser, reading its fields through on each access. The
 * following and follower id lists stay null until LoadFollowingIds or LoadFollowersIds is called.
 * Each of those makes one API request through SocialGraphMethod, keyed by this user's screen name.
 */
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.UserData;
using System.Collections.Generic;
using System;

namespace WTwitter.Model.Twitter
{
    public class TwitterUser : IUser
    {
        User _source;

        public TwitterUser(User source)
        {
            _source = source;
        }

        /// <summary>
        /// Null until LoadFollowingIds runs; each call replaces the whole list.
        /// </summary>
        public List<Int64> FollowingIds
        {
            get;
            private set;
        }

        public void LoadFollowingIds(AuthInfo info)
        {
            FollowingIds = SocialGraphMethod.FriendsIds(info, this);
        }

        public List<Int64> FollowersIds
        {
            get;
            private set;
        }

        public void LoadFollowersIds(AuthInfo info)
        {
            FollowersIds = SocialGraphMethod.FollowersIds(info, this);
        }

        #region IUser members
        public Nullable<Int64> Id
        {
            get
            {
                return _source.Id;
            }
        }

        public string ScreenName
        {
            get
            {
                return _source.ScreenName;
            }
        }

        public string Name
        {
            get
            {
                return _source.Name;
            }
        }

        public string UserUrl
        {
            get
            {
                return "http://www.twitter.com/" + _source.ScreenName;
            }
        }

        public string Description
        {
            get
            {
                return _source.Description;
            }
        }

        public string ProfileImageUrl
        {
            get
            {
                return _source.ProfileImageUrl;
            }
        }

        /// <summary>
        /// Throws NotSupportedException on every read, as IsFollowed does.
        /// </summary>
        public bool IsFriend
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsFollowing
        {
            get
            {
                // A null following flag from the JSON counts as not following.
                Nullable<Boolean> flag = _source.Following;
                if (flag == null)
                {
                    return false;
                }
                return (Boolean)flag;
            }
        }

        public bool IsFollowed
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Compares screen names with ordinal, case-sensitive string equality, so "Bob" and "bob"
        /// differ.
        /// </summary>
        public bool Equals(IUser other)
        {
            return this.ScreenName.Equals(other.ScreenName);
        }
        #endregion
    }
}
