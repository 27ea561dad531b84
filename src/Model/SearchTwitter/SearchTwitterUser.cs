/*
 * Presents the author of a search result as an IUser. The id, screen name and profile image come
 * from the wrapped Status, and the profile URL is built by appending the screen name. Name and
 * Description are always empty strings.
 */
using System;
using System.Collections.Generic;
using WTwitter.Model.UserData;
using WTwitter.Model.Framework;

namespace WTwitter.Model.SearchTwitter
{
    public class SearchTwitterUser :IUser,IEquatable<IUser>
    {
        private Status _item;

        public SearchTwitterUser(Status item)
        {
            this._item = item;
        }

        public long? Id
        {
            get { return _item.FromUserId; }
        }

        public string ScreenName
        {
            get { return _item.UserName; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string UserUrl
        {
            get { return "http://www.twitter.com/" + ScreenName; }
        }

        public string Description
        {
            get { return ""; }
        }

        public string ProfileImageUrl
        {
            get { return _item.ProfileImageUrl; }
        }

        public System.Collections.Generic.List<long> FollowingIds
        {
            get { throw new NotImplementedException(); }
        }

        public void LoadFollowingIds(AuthInfo info)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<long> FollowersIds
        {
            get { throw new NotImplementedException(); }
        }

        public void LoadFollowersIds(AuthInfo info)
        {
            throw new NotImplementedException();
        }

        public bool IsFriend
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFollowing
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFollowed
        {
            get { throw new NotImplementedException(); }
        }


        public bool Equals(IUser other)
        {
            // Two users are equal when their screen names match by ordinal, case-sensitive
            // comparison. Ids are not compared.
            return ScreenName.Equals(other.ScreenName);
        }
    }
}
