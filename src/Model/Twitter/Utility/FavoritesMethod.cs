/*
 * Marks or unmarks a status as favorite. The status id is formatted into the create or destroy
 * address, sent as an authenticated POST with no parameters through WebUtility, and the response
 * is deserialized into a Status.
 */
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.UserData;
using WTwitter.Model.Utility;

namespace WTwitter.Model.Twitter.Utility
{
	static class FavoritesMethod
	{
		static string _createUrl = "https://api.twitter.com/1/favorites/create/{0}.json";
		static string _destroyUrl = "https://api.twitter.com/1/favorites/destroy/{0}.json";

		public static Status Create(long statusId, AuthInfo info)
		{
			return WebUtility<Status>.GetDeserializedJsonData(string.Format(_createUrl, statusId.ToString()), "POST", new RequestParameter[] { }, info);
		}

		public static Status Destroy(long statusId, AuthInfo info)
		{
			return WebUtility<Status>.GetDeserializedJsonData(string.Format(_destroyUrl, statusId.ToString()), "POST", new RequestParameter[] { }, info);
		}
	}
}
