/*
 * Sends a direct message through the API: New packs the recipient name and text as request
 * parameters, posts them with the caller's credentials, and returns the sent message deserialized
 * from the JSON reply.
 */
using WTwitter.Model.Framework;
using WTwitter.Model.UserData;
using WTwitter.Model.Twitter.Json;
using System.Runtime.Serialization.Json;
using WTwitter.Model.Utility;

namespace WTwitter.Model.Twitter.Utility {
    /// <summary>
    /// メッセージの送受信を管理するクラス
    /// </summary>
    internal static class DirectMessageMethod{

        /// <summary>
        /// 指定ユーザにメッセージを送る
        /// </summary>
        /// <param name="toUserName">受信ユーザ名</param>
        /// <param name="text">テキスト</param>
        /// <param name="info">認証情報</param>
        /// <returns>送ったメッセージを表すDirectMessage</returns>
        public static DirectMessage New(string toUserName, string text, AuthInfo info) {

            //パラメータを生成
            var parameters = new RequestParameter[]{
                new RequestParameter("user",toUserName),
                new RequestParameter("text",text)
            };
            // The URL passes through ToApiServer, and info chooses between OAuth and basic
            // authentication; web errors are not caught here and reach the caller.
            return WebUtility<DirectMessage>.GetDeserializedJsonData(NewUrl, "POST", parameters, info);
        }

        #region URL AND QUERY
        static readonly string NewUrl = "https://api.twitter.com/1/direct_messages/new.json";
        #endregion
    }
}
