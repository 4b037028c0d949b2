// Stand-in for the id.net web API and the game's leaderboard web service: a small in-memory HTTP server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class ServicesServer
{
    public static void Main(string[] args)
    {
        int port = 5080;
        string key = "secret";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "--key") key = args[i + 1];
        }
        Start(port, key);
        Console.WriteLine("Services listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    // Starts listening on http://127.0.0.1:{port}/ and serves requests one at a time on a background
    // thread until the returned listener is stopped or closed. Each call has its own data.
    public static HttpListener Start(int port, string secretKey)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var services = new Services(secretKey);
        var thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { break; }
                services.Handle(context);
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }
}

class Services
{
    class Account
    {
        public string Pid, Email, Nickname, Password;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public int? Best;
        public long UpdatedAt;
    }

    class Score
    {
        public string User;
        public int Value;
    }

    readonly string _secretKey;
    readonly List<Account> _accounts = new List<Account>();
    readonly Dictionary<string, Account> _sessions = new Dictionary<string, Account>();
    string _lastSession; // the session a browser would hold after the last login
    readonly Dictionary<string, List<Score>> _levels = new Dictionary<string, List<Score>>();

    public Services(string secretKey)
    {
        _secretKey = secretKey;
    }

    public void Handle(HttpListenerContext context)
    {
        int status = 200;
        string reply;
        try
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            reply = Route(context.Request.Url.AbsolutePath, context.Request.QueryString, body);
            if (reply == null) { status = 404; reply = "Not found"; }
        }
        catch (Exception e) { status = 500; reply = e.Message; }
        try
        {
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception) { }
    }

    string Route(string path, NameValueCollection query, string body)
    {
        if (path.StartsWith("/api_v") && path.EndsWith(".php")) return Leaderboard(query);
        switch (path)
        {
            case "/api/user_data/register": return Register(Parse(body));
            case "/api/user_data/login": return Login(Parse(body));
            case "/api/user_data/autologin":
                var reply = _lastSession == null ? Error("No user is logged in.") : SessionReply(_lastSession);
                return (query["callback"] ?? "idnet_autologin") + "(" + reply + ")";
            case "/api/user_data/submit": return Submit(Parse(body));
            case "/api/user_data/retrieve": return Retrieve(Parse(body));
            case "/api/user_data/remove": return Remove(Parse(body));
            case "/api/score.json": return PostScore(Parse(body));
            case "/api/v1/json/leaderboard": return IdnetLeaderboard();
        }
        return null;
    }

    static JObject Parse(string body)
    {
        try { return JToken.Parse(body) as JObject ?? new JObject(); }
        catch (JsonException) { return new JObject(); }
    }

    static string Error(string message)
    {
        return new JObject { ["error"] = message }.ToString(Formatting.None);
    }

    static JObject UserJson(Account a)
    {
        return new JObject { ["nickname"] = a.Nickname, ["email"] = a.Email, ["pid"] = a.Pid };
    }

    string SessionReply(string session)
    {
        return new JObject { ["user"] = UserJson(_sessions[session]), ["sessionKey"] = session }.ToString(Formatting.None);
    }

    Account FindByEmail(string email)
    {
        return _accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    Account FindBySession(JObject b)
    {
        Account a;
        var session = (string)b["session"];
        return session != null && _sessions.TryGetValue(session, out a) ? a : null;
    }

    string Register(JObject b)
    {
        var email = (string)b["email"];
        if (FindByEmail(email) != null)
            return new JObject { ["errors"] = new JObject { ["email"] = new JArray("has already been taken") } }.ToString(Formatting.None);
        var account = new Account
        {
            Pid = (_accounts.Count + 1).ToString("x8"),
            Email = email,
            Nickname = (string)b["nickname"],
            Password = (string)b["password"]
        };
        _accounts.Add(account);
        return new JObject { ["user"] = UserJson(account) }.ToString(Formatting.None);
    }

    string Login(JObject b)
    {
        var account = FindByEmail((string)b["login"]);
        if (account == null || account.Password != (string)b["password"]) return Error("Invalid email or password.");
        var session = Guid.NewGuid().ToString("N");
        _sessions[session] = account;
        _lastSession = session;
        return SessionReply(session);
    }

    string Submit(JObject b)
    {
        var account = FindBySession(b);
        if (account == null) return Error("Invalid session.");
        var value = b["value"];
        // Idnet sends the value already as JSON text (a JSON string in the body); that text is kept.
        account.Data[(string)b["key"] ?? ""] = value == null ? "null"
            : value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
        return "{\"status\":\"ok\"}";
    }

    string Retrieve(JObject b)
    {
        var account = FindBySession(b);
        if (account == null) return Error("Invalid session.");
        string text;
        var key = (string)b["key"] ?? "";
        if (!account.Data.TryGetValue(key, out text)) return Error("Key not found: " + key);
        // The stored JSON text goes back as a JSON string, so a string value arrives in quotes.
        return new JObject { ["jsondata"] = text }.ToString(Formatting.None);
    }

    string Remove(JObject b)
    {
        var account = FindBySession(b);
        if (account == null) return Error("Invalid session.");
        var key = (string)b["key"] ?? "";
        if (!account.Data.Remove(key)) return Error("Key not found: " + key);
        return "{\"status\":\"ok\"}";
    }

    string PostScore(JObject b)
    {
        var account = FindBySession(b);
        if (account == null) return Error("Invalid session.");
        int score;
        if (!int.TryParse((string)b["score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out score)) return "false";
        if (account.Best == null || score > account.Best)
        {
            account.Best = score;
            account.UpdatedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        return "true";
    }

    string IdnetLeaderboard()
    {
        var data = new JArray(_accounts.Where(a => a.Best != null).OrderByDescending(a => a.Best.Value)
            .Select(a => new JObject
            {
                ["user"] = new JObject { ["id"] = a.Pid, ["nickname"] = a.Nickname },
                ["score"] = a.Best.Value,
                ["updated_at"] = a.UpdatedAt
            }));
        return new JObject { ["data"] = data }.ToString(Formatting.None);
    }

    // Replies start with a 3-digit code: 000 success, 001 success without data, 100 wrong auth,
    // 101 a request this stand-in does not understand.
    string Leaderboard(NameValueCollection q)
    {
        if (q["auth"] != _secretKey) return "100";
        var level = q["Level"] ?? "";
        List<Score> scores;
        switch (q["action"])
        {
            case "post_scores":
                int score;
                if (string.IsNullOrEmpty(q["User"]) || !int.TryParse(q["Score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out score)) return "101";
                if (!_levels.TryGetValue(level, out scores)) _levels[level] = scores = new List<Score>();
                scores.Add(new Score { User = q["User"], Value = score });
                return "000";
            case "get_scores":
                int limit;
                if (!int.TryParse(q["limit"], NumberStyles.Integer, CultureInfo.InvariantCulture, out limit)) limit = 10;
                if (!_levels.TryGetValue(level, out scores) || scores.Count == 0) return "001";
                var best = scores.OrderByDescending(s => s.Value).Take(limit)
                    .Select(s => new JObject { ["User"] = s.User, ["Score"] = s.Value });
                return "000" + new JArray(best).ToString(Formatting.None);
        }
        return "101";
    }
}
