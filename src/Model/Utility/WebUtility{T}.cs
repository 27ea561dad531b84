/*
 * Fetches a URL through WebUtility.GetResponse and deserializes the JSON body into T with
 * DataContractJsonSerializer, disposing the response and its stream before returning.
 */
using System.Net;
using System.Runtime.Serialization.Json;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Utility {
    /// <summary>
    /// 汎用ユーティリティクラス
    /// </summary>
    /// <typeparam name="T">デシリアライズ先のJsonデータ型</typeparam>
    internal static class WebUtility<T> where T : class {

        /// <summary>
        /// デシリアライズされたJSONオブジェクトを返す
        /// </summary>
        /// <param name="url">リクエストを送るURLの文字列</param>
        /// <param name="method">GET/POST</param>
        /// <param name="parameters">リクエストパラメータ</param>
        /// <param name="info">認証情報</param>
        /// <returns>デシリアライズされたオブジェクト</returns>
        public static T GetDeserializedJsonData(string url, string method, RequestParameter[] parameters, AuthInfo info) {
            var serializer = new DataContractJsonSerializer(typeof(T));
            T result;
            // Both usings close the connection even if deserialization throws, and the object is
            // fully built before that, so the result no longer depends on the stream.
            using (var response = WebUtility.GetResponse(url,method, parameters, info)) {
                using (var stream = response.GetResponseStream()) {
                    result = serializer.ReadObject(stream) as T;
                }
            }
            return result;
        }
    }
}
