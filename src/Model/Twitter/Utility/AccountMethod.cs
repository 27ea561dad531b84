/*
 * Static helpers for the account API. VerifyCredential fetches the authenticated user and turns an
 * HTTP 401 into AuthorizationFailedException, and RateLimitStatus fetches the rate-limit data as a
 * Hash. Both send a GET with no parameters through WebUtility<T>.GetDeserializedJsonData.
 */
using System.Net;
using WTwitter.Model.Twitter.Json;

namespace WTwitter.Model.Twitter.Utility
{
    public static class AccountMethod
    {
        static readonly string VerifyCredentialsUrl = "https://api.twitter.com/1/account/verify_credentials.json";
        static readonly string RateLimitStatusUrl = "https://api.twitter.com/1/account/rate_limit_status.json";

        /// <summary>
        /// 認証(認可ではない)が有効かどうかを確認する
        /// </summary>
        /// <returns></returns>
        public static User VerifyCredential(UserData.AuthInfo info)
        {
            User result = null;
            try
            {
                result = Model.Utility.WebUtility<User>.GetDeserializedJsonData(VerifyCredentialsUrl, "GET", new Model.Utility.RequestParameter[0], info);
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                // Only a 401 response becomes AuthorizationFailedException; other WebExceptions,
                // including those without a response, are rethrown, and non-web exceptions pass
                // through untouched.
                if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new Model.Utility.AuthorizationFailedException("認証に失敗しました。オプションで設定してください");
                }
                else
                {
                    throw e;
                }
            }

            return result;
        }

        /// <summary>
        /// RateLimitStatus情報を取得する
        /// </summary>
        /// <returns></returns>
        public static Hash RateLimitStatus(UserData.AuthInfo info)
        {
            return Model.Utility.WebUtility<Hash>.GetDeserializedJsonData(RateLimitStatusUrl, "GET", new Model.Utility.RequestParameter[0], info);
        }
    }
}
