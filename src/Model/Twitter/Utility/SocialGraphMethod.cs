/*
 * Fetches the ids of the accounts a user follows or is followed by, as authenticated GET requests
 * keyed by screen name.
 */
using System.Collections.Generic;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.UserData;
using WTwitter.Model.Utility;

namespace WTwitter.Model.Twitter.Utility
{
    static class SocialGraphMethod
    {
        static readonly string FriendsIdsUrl = "http://api.twitter.com/1/friends/ids.json";
        static readonly string FollowersIdsUrl = "http://api.twitter.com/1/followers/ids.json";

        public static List<long> FriendsIds(AuthInfo info, IUser searchTarget)
        {
            // Sends cursor -1 and returns only the Ids of that one response; the cursors in the
            // reply are not read.
            var parameters = new RequestParameter[] {
                new RequestParameter("screen_name",searchTarget.ScreenName), 
                new RequestParameter("cursor","-1")  
            };
            var result = WebUtility<IdList>.GetDeserializedJsonData(FriendsIdsUrl, "GET", parameters, info);
            return result.Ids;
        }

        public static List<long> FollowersIds(AuthInfo info, IUser searchTarget)
        {
            // Same request shape as FriendsIds, sent to the followers endpoint.
            var parameters = new RequestParameter[] {
                new RequestParameter("screen_name",searchTarget.ScreenName), 
                new RequestParameter("cursor","-1")  
            };
            var result = WebUtility<IdList>.GetDeserializedJsonData(FollowersIdsUrl, "GET", parameters, info);
            return result.Ids;
        }
    }
}
