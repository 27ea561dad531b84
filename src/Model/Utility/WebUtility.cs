using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.IO;
using OAuthLib;
using WTwitter.Model.Twitter;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Utility {
    /// <summary>
    /// WebからAPIで提供されているXMLなどを取得するためのユーティリティクラス
    /// </summary>
    internal static class WebUtility {
        /// <summary>
        /// 指定した条件を満たすまでWebアクセスを複数回繰り返す
        /// </summary>
        /// <param name="access">Webアクセス処理</param>
        /// <param name="endCondition">終了条件</param>
        /// <param name="maxTryNum">最大試行回数</param>
        /// <param name="baseInterval">Webアクセス間隔</param>
        /// <returns>条件を満たしたかどうか</returns>
        public static bool TryMultiple(Action access, Func<bool> endCondition, int maxTryNum, TimeSpan baseInterval) {
            // The loop body runs before the count check, so a maxTryNum of 0 or less still makes
            // one attempt.
            int count = 0;
            var interval = baseInterval;
            bool result = false;
            do {
                bool isExceptionOccurred = false;
                try {
                    access();
                } catch (WebException) {
                    isExceptionOccurred = true;
                }
                // Only WebException counts as a failed try; any other exception from access or
                // endCondition leaves the method at once. endCondition is not checked after a
                // WebException.
                if (isExceptionOccurred || !endCondition()) {
                    Thread.Sleep(interval);
                    // The wait doubles after each failed try: with a 1-second base the waits are
                    // 1s, 2s, 4s. A wait also happens after the last failed try, before false is
                    // returned.
                    interval = interval.Add(interval);
                } else {
                    result = true;
                    break;
                }
            } while (++ count < maxTryNum);

            return result;

        }

        /// <summary>
        /// WebResponseを返す
        /// </summary>
        /// <param name="url">リクエストを送るURLの文字列</param>
        /// <param name="method">GET/POST</param>
        /// <param name="parameters">リクエストパラメータ</param>
        /// <param name="info">認証情報</param>
        /// <returns>Webレスポンス</returns>
        public static WebResponse GetResponse(string url, string method, RequestParameter[] parameters, AuthInfo info) {
            url = ToApiServer(url);

            //もしinfoがnullなら: Basic認証を必要としないリクエストと判断
            if (info == null) {
                // A null info sends the request without credentials, the same as
                // GetResponseWithoutAuth.
                return GetResponseByBasicAuth(url, method, parameters, null);
            }
            //OAuth認証を使えるならOAuth認証を使う
            if (info.IsUseOAuth) {
                return GetResponseByOAuth(url, method, parameters, info);
            } else {
                return GetResponseByBasicAuth(url, method, parameters, info);
            }
        }

        /// <summary>
        /// Where the API_SERVER setting (an environment variable such as http://127.0.0.1:8089)
        /// is set, gives the url on that scheme, host and port with its path and query unchanged;
        /// where it is unset, the url itself.
        /// </summary>
        /// <param name="url">URLの文字列</param>
        /// <returns>リクエストを送るURLの文字列</returns>
        public static string ToApiServer(string url) {
            var server = Environment.GetEnvironmentVariable("API_SERVER");
            if (string.IsNullOrEmpty(server)) {
                return url;
            }
            return server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// (無許可)WebResponseを返す
        /// </summary>
        /// <param name="url">リクエストを送るURLの文字列</param>
        /// <param name="method">GET/POST</param>
        /// <param name="parameters">リクエストパラメータ</param>
        /// <returns>Webレスポンス</returns>
        public static WebResponse GetResponseWithoutAuth(string url, string method, RequestParameter[] parameters) {
            return GetResponseByBasicAuth(url, method, parameters, null);
        }


        /// <summary>
        /// OAuth認証を使ったWebResponseを返す
        /// </summary>
        /// <param name="url">リクエストを送るURLの文字列</param>
        /// <param name="method">GET/POST</param>
        /// <param name="parameters">リクエストパラメータ</param>
        /// <param name="info">認証情報</param>
        /// <returns>Webレスポンス</returns>
        public static WebResponse GetResponseByOAuth(string url, string method, RequestParameter[] parameters, AuthInfo info) {
            //パラメータをOAuthLib.Parameterに変換する
            var authParameters = 
                parameters.Select(item => new Parameter(item.Name, item.Value)).ToArray();
            //OAuth認証アプリケーションのトークン情報
            var token = new Consumer(OAuthData.ConsumerKey, OAuthData.ConsumerSecret);
            //Webレスポンスを返す
            // The response is not disposed here; the caller owns it.
            return token.AccessProtectedResource(
                info.AccessToken, url, method, OAuthData.AuthorizationRealm, authParameters
            );

        }

        /// <summary>
        /// Basic認証を使ったWebResponseを返す
        /// </summary>
        /// <param name="url">リクエストを送るURLの文字列</param>
        /// <param name="method">GET/POST</param>
        /// <param name="parameters">リクエストパラメータ</param>
        /// <param name="info">認証情報</param>
        /// <returns>Webレスポンス</returns>
        public static WebResponse GetResponseByBasicAuth(string url, string method, RequestParameter[] parameters, AuthInfo info) {

            // parameters must not be null. Each pair ends with '&', so the name "a" with the value
            // "x y" becomes "a=x%20y&".
            string paramstring = "";
            if (parameters.Length > 0) {
                var builder = new StringBuilder();
                //パラメータをURLに合うように付け足していく
                foreach (var parameter in parameters) {
                    // Both parts are percent-encoded, so the result holds only ASCII characters.
                    builder.AppendFormat("{0}={1}&",
                        Uri.EscapeDataString(parameter.Name ?? ""),
                        Uri.EscapeDataString(parameter.Value ?? ""));
                }
                paramstring = builder.ToString();
            }

            //GETの場合なら
            string requestingUrl;
            // Only GET puts the parameters in the query string and only POST writes them to the
            // body; any other method sends no parameters.
            if (method == "GET" && parameters.Length > 0) {
                //URLにパラメータを付けて読み込む
                requestingUrl = string.Format("{0}?{1}", url, paramstring);
            } else {
                requestingUrl = url;
            }
            //WebRequestインスタンスの生成
            HttpWebRequest wr = WebRequest.Create(requestingUrl) as HttpWebRequest;
            //もしinfoがnullなら: Basic認証を必要としないリクエストと判断
            if (info != null) {
                // Credentials are set only when info is given; otherwise the request goes out
                // anonymously.
                wr.Credentials = new NetworkCredential(info.UserName, info.Password);
            }
            //メソッドの指定
            wr.Method = method;//GET/POST
            //100-Continueを使用しない
            wr.ServicePoint.Expect100Continue = false;
            //ContentType
            wr.ContentType = "application/x-www-form-urlencoded";

            //POSTの場合
            if (method == "POST") {
                //Postするデータをasciiエンコードで書き込む
                using (var stream = wr.GetRequestStream()) {
                    // ASCII loses nothing because the text is already escaped. Disposing the
                    // writer closes the request stream before GetResponse is called.
                    using (var writer = new StreamWriter(stream,Encoding.ASCII)) {
                        writer.Write(paramstring);
                    }
                }
            }

            // The caller must dispose this. GetResponse throws WebException for error status
            // codes.
            return wr.GetResponse();
        }
    }
}
