// Stand-in for the OAuthLib library, which no package registry serves. Written from the
// program's own calls: a consumer that signs requests by OAuth 1.0a with HMAC-SHA1, obtains
// request and access tokens, and reaches protected resources with an access token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace OAuthLib
{
    /// <summary>A request parameter: a name and a value.</summary>
    public class Parameter
    {
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>A token and its secret.</summary>
    public abstract class Token
    {
        public string TokenValue { get; set; }
        public string TokenSecret { get; set; }
    }

    /// <summary>A request token, still to be authorized by the user.</summary>
    public class RequestToken : Token
    {
    }

    /// <summary>An access token; XML-serializable, so it can be kept in the settings.</summary>
    public class AccessToken : Token
    {
    }

    /// <summary>The application's consumer key and secret, which sign every request.</summary>
    public class Consumer
    {
        public Consumer(string consumerKey, string consumerSecret)
        {
            _consumerKey = consumerKey;
            _consumerSecret = consumerSecret;
        }

        /// <summary>Obtains a request token for out-of-band (PIN) authorization.</summary>
        public RequestToken GetRequestToken(string url, string realm)
        {
            var answer = ReadForm(Send(null, url, "POST", realm, new Parameter[0], new[] { new Parameter("oauth_callback", "oob") }));
            return new RequestToken { TokenValue = answer["oauth_token"], TokenSecret = answer["oauth_token_secret"] };
        }

        /// <summary>Exchanges an authorized request token and the user's PIN for an access token.</summary>
        public AccessToken GetAccessToken(RequestToken requestToken, string verifier, string url, string realm)
        {
            var answer = ReadForm(Send(requestToken, url, "POST", realm, new Parameter[0], new[] { new Parameter("oauth_verifier", verifier) }));
            return new AccessToken { TokenValue = answer["oauth_token"], TokenSecret = answer["oauth_token_secret"] };
        }

        /// <summary>
        /// Sends a signed request with the access token: the parameters go in the query for GET
        /// and in the form body for POST. The caller disposes the response.
        /// </summary>
        public WebResponse AccessProtectedResource(AccessToken token, string url, string method, string realm, Parameter[] parameters)
        {
            return Send(token, url, method, realm, parameters, new Parameter[0]);
        }

        private WebResponse Send(Token token, string url, string method, string realm, Parameter[] parameters, Parameter[] extraOAuth)
        {
            var oauth = new List<Parameter>
            {
                new Parameter("oauth_consumer_key", _consumerKey),
                new Parameter("oauth_nonce", Guid.NewGuid().ToString("N")),
                new Parameter("oauth_signature_method", "HMAC-SHA1"),
                new Parameter("oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString()),
                new Parameter("oauth_version", "1.0"),
            };
            if (token != null && token.TokenValue != null) oauth.Add(new Parameter("oauth_token", token.TokenValue));
            oauth.AddRange(extraOAuth);

            var uri = new Uri(url);
            var signed = oauth.Concat(parameters).Concat(ParseQuery(uri.Query));
            var normalized = string.Join("&", signed
                .Select(p => Encode(p.Name) + "=" + Encode(p.Value))
                .OrderBy(p => p, StringComparer.Ordinal));
            var baseUrl = uri.GetLeftPart(UriPartial.Path);
            var baseString = method.ToUpperInvariant() + "&" + Encode(baseUrl) + "&" + Encode(normalized);
            var key = Encode(_consumerSecret) + "&" + Encode(token == null ? "" : token.TokenSecret);
            string signature;
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
            oauth.Add(new Parameter("oauth_signature", signature));

            var header = "OAuth realm=\"" + realm + "\", " +
                string.Join(", ", oauth.Select(p => Encode(p.Name) + "=\"" + Encode(p.Value) + "\""));
            var form = string.Join("&", parameters.Select(p => Encode(p.Name) + "=" + Encode(p.Value)));
            var requestUrl = method == "GET" && form.Length > 0 ? url + (uri.Query.Length > 0 ? "&" : "?") + form : url;

            var request = (HttpWebRequest)WebRequest.Create(requestUrl);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = header;
            request.ServicePoint.Expect100Continue = false;
            if (method == "POST")
            {
                request.ContentType = "application/x-www-form-urlencoded";
                var body = Encoding.ASCII.GetBytes(form);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            return request.GetResponse();
        }

        private static IEnumerable<Parameter> ParseQuery(string query)
        {
            var values = HttpUtility.ParseQueryString(query);
            return values.AllKeys.Where(k => k != null).SelectMany(k => values.GetValues(k).Select(v => new Parameter(k, v)));
        }

        private static Dictionary<string, string> ReadForm(WebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var values = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return values.AllKeys.Where(k => k != null).ToDictionary(k => k, k => values[k]);
            }
        }

        /// <summary>Percent-encoding of RFC 3986: all but the unreserved characters, from UTF-8.</summary>
        private static string Encode(string value)
        {
            var builder = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                var c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    builder.Append(c);
                else
                    builder.AppendFormat("%{0:X2}", b);
            }
            return builder.ToString();
        }

        private readonly string _consumerKey;
        private readonly string _consumerSecret;
    }
}
