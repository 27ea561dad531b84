// Stand-in for the microblogging service's v1 REST API and for bit.ly's shorten call. It keeps
// accounts, follows, statuses, direct messages, favourites, tokens and short URLs in memory and
// answers only the calls the client makes, computing each answer from what it was told. Sign-in
// by OAuth is a plain stand-in: a request that carries an issued access token acts as its account.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace TwitterStandIn
{
    public sealed class StandInServer
    {
        class Account
        {
            public long Id;
            public string Name;
            public string Password;
            public HashSet<long> Following = new HashSet<long>();
            public HashSet<long> Favorites = new HashSet<long>();
            public int RemainingHits;
            public DateTime ResetTime;
        }

        class Entry
        {
            public long Id;
        }

        class Post : Entry
        {
            public Account User;
            public string Text;
            public DateTime CreatedAt;
            public Post InReplyTo;
        }

        class Mail : Entry
        {
            public Account Sender;
            public Account Recipient;
            public string Text;
            public DateTime CreatedAt;
        }

        class PendingToken
        {
            public string Secret;
            public string Pin;
            public Account Account;
        }

        const int HourlyLimit = 150;
        // A blank 32x32 PNG, answered for every profile image.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAYAAABzenr0AAAAGklEQVR4nO3BAQEAAACCIP+vbkhAAQAAAO8GECAAARlDNO4AAAAASUVORK5CYII=");

        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly List<Post> _posts = new List<Post>();
        readonly List<Mail> _mails = new List<Mail>();
        readonly Dictionary<string, PendingToken> _requestTokens = new Dictionary<string, PendingToken>();
        readonly Dictionary<string, Account> _accessTokens = new Dictionary<string, Account>();
        readonly Dictionary<string, string> _shortUrls = new Dictionary<string, string>();
        readonly Random _random = new Random();
        readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        long _nextId = 1000;

        /// <param name="port">the loopback port to listen on</param>
        /// <param name="setup">accounts as "name:password" and follows as "a&gt;b" (a follows b)</param>
        public StandInServer(int port, IEnumerable<string> setup)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Prefixes.Add("http://localhost:" + port + "/");
            foreach (var item in setup.Where(s => s.Contains(':')))
            {
                var parts = item.Split(new[] { ':' }, 2);
                _accounts[parts[0]] = new Account { Id = _accounts.Count + 1, Name = parts[0], Password = parts[1] };
            }
            foreach (var item in setup.Where(s => s.Contains('>')))
            {
                var parts = item.Split('>');
                _accounts[parts[0]].Following.Add(_accounts[parts[1]].Id);
            }
        }

        public string BaseUrl { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Error(context, 500, e.Message);
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var rawUrl = request.RawUrl;
            var path = rawUrl.Split('?')[0];
            var query = HttpUtility.ParseQueryString(rawUrl.Contains('?') ? rawUrl.Substring(rawUrl.IndexOf('?') + 1) : "");
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var form = HttpUtility.ParseQueryString(body);
            var me = Authenticate(request.Headers["Authorization"]);
            if (me != null)
            {
                if (DateTime.UtcNow >= me.ResetTime)
                {
                    me.RemainingHits = HourlyLimit;
                    me.ResetTime = DateTime.UtcNow.AddHours(1);
                }
                // Each signed-in request counts down, but the count is only reported by
                // rate_limit_status and may fall below zero. No call is refused here, whereas
                // Twitter refuses calls past the hourly limit until the reset time.
                me.RemainingHits--;
            }

            switch (path)
            {
                case "/statuses/update.json":
                    if (me == null) { Unauthorized(context); return; }
                    var text = form["status"] ?? "";
                    // Length is the only check here, so repeating the user's previous text is
                    // accepted, which Twitter refuses as a duplicate.
                    if (text.Length == 0 || text.Length > 140) { Error(context, 403, "Status is empty or over 140 characters."); return; }
                    var post = new Post { Id = _nextId++, User = me, Text = text, CreatedAt = DateTime.UtcNow };
                    long replyTo;
                    if (long.TryParse(form["in_reply_to_status_id"], out replyTo)) post.InReplyTo = _posts.FirstOrDefault(p => p.Id == replyTo);
                    _posts.Add(post);
                    Json(context, StatusJson(post, me));
                    return;
                case "/1/statuses/public_timeline.json":
                    Json(context, Page(_posts, query).Select(p => StatusJson(p, me)));
                    return;
                case "/search.json":
                    var words = (query["q"] ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var japanese = new Regex("[\u3040-\u30ff\u4e00-\u9fff]");
                    // Words are matched as plain substrings, all required and case-insensitive.
                    // lang=ja keeps any text holding kana or kanji, rather than going by the
                    // language Twitter detects for a status.
                    var found = _posts.Where(p => words.All(w => p.Text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0) && (query["lang"] != "ja" || japanese.IsMatch(p.Text)));
                    Json(context, new Dictionary<string, object> { { "results", Page(found, query).Select(SearchJson) } });
                    return;
                case "/shorten":
                    Shorten(context, query);
                    return;
                case "/oauth/request_token":
                    var token = "rt" + _random.Next();
                    _requestTokens[token] = new PendingToken { Secret = "rs" + _random.Next() };
                    Text(context, "text/plain", "oauth_token=" + token + "&oauth_token_secret=" + _requestTokens[token].Secret + "&oauth_callback_confirmed=true");
                    return;
                case "/oauth/authorize":
                    // Authorization here takes the user's Basic credentials from the request
                    // header and shows the PIN at once. Twitter instead shows a sign-in and allow
                    // page in the browser.
                    var basic = Authenticate(request.Headers["Authorization"], false);
                    if (basic == null) { Unauthorized(context); return; }
                    PendingToken pending;
                    if (!_requestTokens.TryGetValue(query["oauth_token"] ?? "", out pending)) { Error(context, 404, "Unknown request token."); return; }
                    pending.Account = basic;
                    pending.Pin = _random.Next(1000000, 9999999).ToString();
                    Text(context, "text/html", "<html><body><p>" + basic.Name + ", enter this PIN in the application:</p><p id=\"pin\">" + pending.Pin + "</p></body></html>");
                    return;
                case "/oauth/access_token":
                    var oauth = OAuthParameters(request.Headers["Authorization"]);
                    PendingToken authorized;
                    if (!_requestTokens.TryGetValue(Value(oauth, "oauth_token"), out authorized) || authorized.Pin == null || authorized.Pin != Value(oauth, "oauth_verifier"))
                    {
                        Unauthorized(context);
                        return;
                    }
                    _requestTokens.Remove(Value(oauth, "oauth_token"));
                    var access = "at" + _random.Next();
                    _accessTokens[access] = authorized.Account;
                    Text(context, "text/plain", "oauth_token=" + access + "&oauth_token_secret=as" + _random.Next() + "&user_id=" + authorized.Account.Id + "&screen_name=" + authorized.Account.Name);
                    return;
                case "/1/friends/ids.json":
                case "/1/followers/ids.json":
                    Account target;
                    if (!_accounts.TryGetValue(query["screen_name"] ?? "", out target)) { Error(context, 404, "Unknown user."); return; }
                    var ids = path == "/1/friends/ids.json"
                        ? target.Following.ToList()
                        : _accounts.Values.Where(a => a.Following.Contains(target.Id)).Select(a => a.Id).ToList();
                    // Every id comes back in one answer with both cursors 0, which means no
                    // further page; Twitter splits long lists across cursors.
                    Json(context, new Dictionary<string, object> { { "ids", ids }, { "next_cursor", 0 }, { "previous_cursor", 0 } });
                    return;
            }

            if (path.StartsWith("/images/"))
            {
                context.Response.ContentType = "image/png";
                Send(context, 200, BlankPng);
                return;
            }
            var shortened = _shortUrls.FirstOrDefault(pair => pair.Value == BaseUrl + path);
            if (shortened.Key != null)
            {
                context.Response.Redirect(shortened.Key);
                context.Response.Close();
                return;
            }
            if (me == null)
            {
                Unauthorized(context);
                return;
            }

            switch (path)
            {
                case "/1/account/verify_credentials.json":
                    Json(context, UserJson(me, me));
                    return;
                case "/1/account/rate_limit_status.json":
                    Json(context, new Dictionary<string, object>
                    {
                        { "remaining_hits", me.RemainingHits },
                        { "hourly_limit", HourlyLimit },
                        { "reset_time", ApiDate(me.ResetTime) },
                        { "reset_time_in_seconds", (long)(me.ResetTime - new DateTime(1970, 1, 1)).TotalSeconds },
                    });
                    return;
                case "/1/statuses/home_timeline.json":
                case "/1/statuses/friends_timeline.json":
                    Json(context, Page(_posts.Where(p => p.User == me || me.Following.Contains(p.User.Id)), query).Select(p => StatusJson(p, me)));
                    return;
                case "/1/statuses/user_timeline.json":
                    Json(context, Page(_posts.Where(p => p.User == me), query).Select(p => StatusJson(p, me)));
                    return;
                case "/1/statuses/mentions.json":
                    // A plain substring test, so a status naming @abcd counts as a mention of abc,
                    // unlike Twitter's mentions.
                    Json(context, Page(_posts.Where(p => p.Text.IndexOf("@" + me.Name, StringComparison.OrdinalIgnoreCase) >= 0), query).Select(p => StatusJson(p, me)));
                    return;
                case "/1/favorites.json":
                    Json(context, Page(_posts.Where(p => me.Favorites.Contains(p.Id)), query).Select(p => StatusJson(p, me)));
                    return;
                case "/1/direct_messages.json":
                    Json(context, Page(_mails.Where(m => m.Recipient == me), query).Select(m => MailJson(m, me)));
                    return;
                case "/1/direct_messages/sent.json":
                    Json(context, Page(_mails.Where(m => m.Sender == me), query).Select(m => MailJson(m, me)));
                    return;
                case "/1/direct_messages/new.json":
                    Account recipient;
                    // Only the recipient's name and a non-empty text are checked; Twitter also
                    // requires the recipient to follow the sender.
                    if (!_accounts.TryGetValue(form["user"] ?? "", out recipient)) { Error(context, 403, "There is no user with that name."); return; }
                    if (string.IsNullOrEmpty(form["text"])) { Error(context, 403, "The message is empty."); return; }
                    var mail = new Mail { Id = _nextId++, Sender = me, Recipient = recipient, Text = form["text"], CreatedAt = DateTime.UtcNow };
                    _mails.Add(mail);
                    Json(context, MailJson(mail, me));
                    return;
            }

            var match = Regex.Match(path, @"^/1/favorites/(create|destroy)/(\d+)\.json$");
            if (match.Success)
            {
                var favorite = _posts.FirstOrDefault(p => p.Id == long.Parse(match.Groups[2].Value));
                if (favorite == null) { Error(context, 404, "No status found with that ID."); return; }
                if (match.Groups[1].Value == "create") me.Favorites.Add(favorite.Id);
                else me.Favorites.Remove(favorite.Id);
                Json(context, StatusJson(favorite, me));
                return;
            }

            Error(context, 404, "Not found.");
        }

        #region bit.ly

        void Shorten(HttpListenerContext context, System.Collections.Specialized.NameValueCollection query)
        {
            var longUrl = query["longUrl"];
            // Any non-empty login and key are accepted, whereas bit.ly checks them against the
            // account.
            if (string.IsNullOrEmpty(query["login"]) || string.IsNullOrEmpty(query["apiKey"]) || string.IsNullOrEmpty(longUrl))
            {
                Json(context, new Dictionary<string, object> { { "errorCode", 203 }, { "errorMessage", "You must be authenticated and give a longUrl." }, { "statusCode", "ERROR" } });
                return;
            }
            string shortUrl;
            if (!_shortUrls.TryGetValue(longUrl, out shortUrl))
            {
                // Short URLs point back at this server and are numbered in hex by first request:
                // the 1st long URL gets /1 and the 11th gets /b. A long URL asked for again gets
                // its earlier short URL, and Handle redirects a short path to its long URL.
                shortUrl = BaseUrl + "/" + (_shortUrls.Count + 1).ToString("x");
                _shortUrls[longUrl] = shortUrl;
            }
            var hash = shortUrl.Substring(shortUrl.LastIndexOf('/') + 1);
            Json(context, new Dictionary<string, object>
            {
                { "errorCode", 0 },
                { "errorMessage", "" },
                { "results", new Dictionary<string, object> { { longUrl, new Dictionary<string, object> { { "hash", hash }, { "shortUrl", shortUrl }, { "userHash", hash } } } } },
                { "statusCode", "OK" },
            });
        }

        #endregion

        #region Sign-in

        Account Authenticate(string header, bool allowOAuth = true)
        {
            if (header == null) return null;
            Account account;
            if (header.StartsWith("Basic "))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
                if (pair.Length == 2 && _accounts.TryGetValue(pair[0], out account) && account.Password == pair[1]) return account;
                return null;
            }
            if (allowOAuth && header.StartsWith("OAuth ") && _accessTokens.TryGetValue(Value(OAuthParameters(header), "oauth_token"), out account)) return account;
            return null;
        }

        static Dictionary<string, string> OAuthParameters(string header)
        {
            var result = new Dictionary<string, string>();
            if (header == null || !header.StartsWith("OAuth ")) return result;
            foreach (Match m in Regex.Matches(header, "([a-z_]+)=\"([^\"]*)\""))
            {
                result[m.Groups[1].Value] = Uri.UnescapeDataString(m.Groups[2].Value);
            }
            return result;
        }

        static string Value(Dictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : "";
        }

        #endregion

        #region Answers

        static IEnumerable<T> Page<T>(IEnumerable<T> items, System.Collections.Specialized.NameValueCollection query) where T : Entry
        {
            long sinceId;
            int count;
            if (!int.TryParse(query["count"], out count)) count = 20;
            if (long.TryParse(query["since_id"], out sinceId)) items = items.Where(item => item.Id > sinceId);
            return items.OrderByDescending(item => item.Id).Take(Math.Min(count, 200)).ToList();
        }

        static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        static string ApiDate(DateTime time)
        {
            return time.ToString("ddd MMM dd HH:mm:ss +0000 yyyy", CultureInfo.InvariantCulture);
        }

        Dictionary<string, object> UserJson(Account user, Account viewer)
        {
            return new Dictionary<string, object>
            {
                { "id", user.Id },
                { "screen_name", user.Name },
                { "name", user.Name },
                { "url", null },
                { "description", "" },
                { "profile_image_url", BaseUrl + "/images/" + user.Name + ".png" },
                { "following", viewer != null && viewer.Following.Contains(user.Id) },
            };
        }

        Dictionary<string, object> StatusJson(Post post, Account viewer)
        {
            return new Dictionary<string, object>
            {
                { "id", post.Id },
                { "text", Escape(post.Text) },
                { "created_at", ApiDate(post.CreatedAt) },
                { "source", "web" },
                { "truncated", false },
                { "favorited", viewer != null && viewer.Favorites.Contains(post.Id) },
                { "in_reply_to_status_id", post.InReplyTo == null ? (long?)null : post.InReplyTo.Id },
                { "in_reply_to_user_id", post.InReplyTo == null ? (long?)null : post.InReplyTo.User.Id },
                { "in_reply_to_screen_name", post.InReplyTo == null ? null : post.InReplyTo.User.Name },
                { "user", UserJson(post.User, viewer) },
            };
        }

        Dictionary<string, object> SearchJson(Post post)
        {
            return new Dictionary<string, object>
            {
                { "id", post.Id },
                { "text", Escape(post.Text) },
                { "from_user", post.User.Name },
                { "from_user_id", post.User.Id },
                { "created_at", post.CreatedAt.ToString("ddd, dd MMM yyyy HH:mm:ss +0000", CultureInfo.InvariantCulture) },
                { "profile_image_url", BaseUrl + "/images/" + post.User.Name + ".png" },
                { "to_user_id", post.InReplyTo == null ? (long?)null : post.InReplyTo.User.Id },
                { "to_user", post.InReplyTo == null ? null : post.InReplyTo.User.Name },
                { "source", Escape("<a href=\"" + BaseUrl + "/\">web</a>") },
            };
        }

        Dictionary<string, object> MailJson(Mail mail, Account viewer)
        {
            return new Dictionary<string, object>
            {
                { "id", mail.Id },
                { "sender_id", mail.Sender.Id },
                { "sender_screen_name", mail.Sender.Name },
                { "recipient_id", mail.Recipient.Id },
                { "recipient_screen_name", mail.Recipient.Name },
                { "created_at", ApiDate(mail.CreatedAt) },
                { "text", Escape(mail.Text) },
                { "sender", UserJson(mail.Sender, viewer) },
                { "recipient", UserJson(mail.Recipient, viewer) },
            };
        }

        void Json(HttpListenerContext context, object value)
        {
            Text(context, "application/json", _json.Serialize(value));
        }

        void Text(HttpListenerContext context, string contentType, string text)
        {
            context.Response.ContentType = contentType + "; charset=utf-8";
            Send(context, 200, Encoding.UTF8.GetBytes(text));
        }

        void Error(HttpListenerContext context, int status, string message)
        {
            context.Response.ContentType = "application/json; charset=utf-8";
            Send(context, status, Encoding.UTF8.GetBytes(_json.Serialize(new Dictionary<string, object> { { "error", message }, { "request", context.Request.RawUrl } })));
        }

        void Unauthorized(HttpListenerContext context)
        {
            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Twitter API\"");
            Error(context, 401, "Could not authenticate you.");
        }

        static void Send(HttpListenerContext context, int status, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        #endregion
    }
}
