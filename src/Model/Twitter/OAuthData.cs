/*
 * Static OAuth settings: consumer credentials, the request-token, access-token and authorize
 * endpoints, each passed once through WebUtility.ToApiServer at type initialization, and the
 * authorization realm.
 */
namespace WTwitter.Model.Twitter
{
	internal class OAuthData
	{
		public static readonly string ConsumerKey = "YOUR_CONSUMER_KEY";
		public static readonly string ConsumerSecret = "YOUR_CONSUMER_SECRET";
		public static readonly string RequestTokenURL = Model.Utility.WebUtility.ToApiServer("https://twitter.com/oauth/request_token");
		public static readonly string AccessTokenURL = Model.Utility.WebUtility.ToApiServer("https://twitter.com/oauth/access_token");
		public static readonly string AuthorizeURL = Model.Utility.WebUtility.ToApiServer("https://twitter.com/oauth/authorize");
		public static readonly string AuthorizationRealm = "http://twitter.com";
	}
}
