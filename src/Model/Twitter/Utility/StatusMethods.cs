/*
 * Posts a new status with an HTTP POST and returns the Status deserialized from the response. The
 * second overload marks the post as a reply by also sending in_reply_to_status_id.
 */
using System.Net;
using System.Runtime.Serialization.Json;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.Utility;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Twitter.Utility
{
    /// <summary>
    /// ステータスのポスト・取得などを行うクラス
    /// </summary>
    static internal class StatusMethods
    {
        static readonly string UpdateUrl = "https://twitter.com/statuses/update.json";

        /// <summary>
        /// 普通の投稿を行う
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        static public Status Update(string text, AuthInfo info)
        {
            // The text goes out unchanged as the status parameter, with no trimming or length
            // check in this method.
            return WebUtility<Status>.GetDeserializedJsonData(UpdateUrl, "POST" , new[] { new RequestParameter
            {
                Name = "status",
                Value = text
            }}, info);
        }

        /// <summary>
        /// 返信を行う
        /// </summary>
        /// <param name="text"></param>
        /// <param name="replyToId">返信先ステータスID</param>
        /// <returns></returns>
        static public Status Update(string text, long replyToId, AuthInfo info)
        {
            // replyToId is sent as its decimal string, alongside the same status parameter the
            // plain overload sends.
            return WebUtility<Status>.GetDeserializedJsonData(UpdateUrl, "POST", new[]{
                new RequestParameter("status", text),
                new RequestParameter("in_reply_to_status_id", replyToId.ToString())}, info);
        }
    }
}
