/*
 * Shortens a URL with bit.ly's shorten call. The version, long URL, login and API key go as a GET
 * to a fixed address, and the JSON answer is read as XML. The first shortUrl found in it is
 * returned, while a nonzero errorCode is thrown as a WebException carrying the service's message.
 */
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Utility {
    /// <summary>
    /// bit.lyでURLを短縮するユーティリティクラス
    /// </summary>
    internal static class BitlyUtility {

        static readonly string ShortenUrl = "http://api.bit.ly/shorten";

        /// <summary>
        /// URLを短縮する
        /// </summary>
        /// <param name="longUrl">短縮するURL</param>
        /// <param name="setting">bit.lyのバージョン、ログイン名とAPIキー</param>
        /// <returns>短縮されたURL</returns>
        public static string Shorten(string longUrl, BitlySetting setting) {
            var parameters = new[] {
                new RequestParameter("version", setting.Version),
                new RequestParameter("longUrl", longUrl),
                new RequestParameter("login", setting.LoginName),
                new RequestParameter("apiKey", setting.APIKey)
            };
            XElement result;
            using (var response = WebUtility.GetResponse(ShortenUrl, "GET", parameters, null))
            using (var stream = response.GetResponseStream())
            using (var reader = JsonReaderWriterFactory.CreateJsonReader(stream, XmlDictionaryReaderQuotas.Max)) {
                result = XElement.Load(reader);
            }
            // The answer is an error when errorCode is not 0; its errorMessage tells why.
            if ((string)result.Element("errorCode") != "0") {
                // An answer without errorCode also ends up here, because the cast then gives null,
                // which is not "0".
                throw new WebException((string)result.Element("errorMessage"));
            }
            // shortUrl sits inside an object keyed by the long URL itself, so it is searched for
            // at any depth. First throws when the answer holds no shortUrl.
            return result.Descendants("shortUrl").First().Value;
        }
    }
}
