// Stands in for the game's web server at www.gameportal.example (not the real server): plain HTTP on 127.0.0.1 with
// the endpoints the scripts call. /api/newClient?action=get_server_time | get_flower_count | get_user_code_state, and
// the signed cloud calls /api/cloud/cloud_flag | cloud_save | cloud_load | cloud_save_ex | cloud_load_ex | cloud_down_tex
// (sign = md5 of the query's "name=value" pieces but sign, sorted by name, joined with "&", then the app secret, as
// OMain builds it). Saves are kept per user and game, ex variables per user, game and kind (normal, limitfree), in
// memory and, given a data folder, in <folder>/portal.json. Each request is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GamePortal
{
    /// <summary>What the server keeps (portal.json in the data folder).</summary>
    public sealed class PortalState
    {
        /// <summary>"uid/gindex" → slot number (1..) → the frame's JSON as uploaded</summary>
        public Dictionary<string, SortedDictionary<int, string>> Saves { get; set; } = new Dictionary<string, SortedDictionary<int, string>>();
        /// <summary>"uid/gindex/normal|limitfree" → ex string "n|i|v|…#time=…#limit=…#new=true#platform=…"</summary>
        public Dictionary<string, string> ExVars { get; set; } = new Dictionary<string, string>();
        /// <summary>uid → flowers</summary>
        public Dictionary<string, int> Flowers { get; set; } = new Dictionary<string, int>();
        /// <summary>"token/gindex" → the user's code state (the extension, GameExtension)</summary>
        public Dictionary<string, int> CodeStates { get; set; } = new Dictionary<string, int>();
        /// <summary>gindex of games in a time-limited free period</summary>
        public HashSet<string> LimitFreeGames { get; set; } = new HashSet<string>();
        /// <summary>"uid/gindex" of games the user has bought</summary>
        public HashSet<string> Unlocked { get; set; } = new HashSet<string>();
        /// <summary>gindex → cover picture (PNG or JPEG) for cloud_down_tex</summary>
        public Dictionary<string, byte[]> Covers { get; set; } = new Dictionary<string, byte[]>();
    }

    public sealed class Portal : IDisposable
    {
        public const string DefaultSecret = "YOUR_APP_SECRET";

        public readonly PortalState State;
        public readonly string Secret;
        public readonly string DataFolder;
        /// <summary>One line per request, as printed.</summary>
        public readonly List<string> Log = new List<string>();
        public Action<string> Print = Console.WriteLine;
        public int Port { get; private set; }
        public string Url => "http://127.0.0.1:" + Port;

        HttpListener listener;
        Thread thread;

        public Portal(string secret = DefaultSecret, string dataFolder = null)
        {
            Secret = secret;
            DataFolder = dataFolder;
            string file = StateFile();
            State = file != null && File.Exists(file) ? JsonSerializer.Deserialize<PortalState>(File.ReadAllText(file)) : new PortalState();
        }

        string StateFile()
        {
            return DataFolder == null ? null : Path.Combine(DataFolder, "portal.json");
        }

        /// <summary>Listens on 127.0.0.1:port (0: a free port) on a thread of its own.</summary>
        public Portal Start(int port = 0)
        {
            for (int tries = 0; listener == null; tries++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException) when (port == 0 && tries < 5)
                {
                    l.Close();
                    continue;
                }
                listener = l;
                Port = p;
            }
            HttpListener serving = listener;
            thread = new Thread(() => Serve(serving)) { IsBackground = true, Name = "GamePortal" };
            thread.Start();
            Say("listening on " + Url);
            return this;
        }

        static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            thread.Join();
            listener = null;
            Say("stopped");
        }

        public void Dispose()
        {
            Stop();
        }

        void Say(string line)
        {
            lock (Log)
            {
                Log.Add(line);
            }
            Print?.Invoke("[portal] " + line);
        }

        void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext c;
                try
                {
                    c = l.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Handle(c);
                }
                catch (Exception e)
                {
                    Say("error " + e.Message);
                    Reply(c, 500, Status(-1, e.Message));
                }
            }
        }

        sealed class Answer
        {
            public int Code = 200;
            public string Json;
            public byte[] Bytes;
            public string Note = "";
        }

        void Handle(HttpListenerContext c)
        {
            string raw = c.Request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            List<KeyValuePair<string, string>> query = Pieces(q < 0 ? "" : raw.Substring(q + 1), false);
            string body;
            using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
            {
                body = r.ReadToEnd();
            }
            Dictionary<string, string> form = ToMap(Pieces(body, true));
            Dictionary<string, string> args = ToMap(query);
            string name = path.StartsWith("/api/cloud/") ? path.Substring(11) : path == "/api/newClient" && args.ContainsKey("action") ? args["action"] : path;
            Answer a;
            lock (State)
            {
                a = path.StartsWith("/api/cloud/") ? Cloud(name, query, args, form) : path == "/api/newClient" ? Client(name, args, form) : new Answer { Code = 404, Json = Status(-1, "no such call") };
            }
            string who = form.ContainsKey("uid") ? " uid=" + form["uid"] : args.ContainsKey("uid") ? " uid=" + args["uid"] : "";
            Say(c.Request.HttpMethod + " " + name + who + (args.ContainsKey("gindex") ? " gindex=" + args["gindex"] : "") + " -> " + a.Code + (a.Note.Length > 0 ? " " + a.Note : ""));
            if (a.Bytes != null)
            {
                Reply(c, a.Code, a.Bytes, "image/png");
            }
            else
            {
                Reply(c, a.Code, a.Json);
            }
        }

        // "a=1&b=2": a query as sent (no unescaping: the sign is over the raw text); a form body decoded the standard
        // way ("+" a space, %XX a UTF-8 byte), as the scripts escape each value.
        static List<KeyValuePair<string, string>> Pieces(string s, bool form)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            foreach (string piece in s.Split('&'))
            {
                int eq = piece.IndexOf('=');
                string key = eq < 0 ? piece : piece.Substring(0, eq);
                if (list.Count > 0 && eq < 0 && !form)
                {
                    KeyValuePair<string, string> last = list[list.Count - 1];
                    list[list.Count - 1] = new KeyValuePair<string, string>(last.Key, last.Value + "&" + piece);
                }
                else if (piece.Length > 0)
                {
                    string value = eq < 0 ? "" : piece.Substring(eq + 1);
                    list.Add(form ? new KeyValuePair<string, string>(WebUtility.UrlDecode(key), WebUtility.UrlDecode(value)) : new KeyValuePair<string, string>(key, value));
                }
            }
            return list;
        }

        static Dictionary<string, string> ToMap(List<KeyValuePair<string, string>> pieces)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> p in pieces)
            {
                map[p.Key] = p.Value;
            }
            return map;
        }

        /// <summary>md5 of the pieces but sign (and auth), sorted by name, "name=value" joined with "&", then the secret.</summary>
        public static string Sign(List<KeyValuePair<string, string>> query, string secret)
        {
            List<KeyValuePair<string, string>> signed = query.FindAll(p => p.Key != "sign" && p.Key != "auth");
            signed.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));
            List<string> parts = signed.ConvertAll(p => p.Key + "=" + p.Value);
            return Md5(string.Join("&", parts) + secret);
        }

        static string Md5(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(s)))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        static string Status(int status, string msg)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "status", status }, { "msg", msg } });
        }

        static string Ok(object data)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "status", 1 }, { "data", data } });
        }

        static string Get(Dictionary<string, string> map, string key)
        {
            return map.TryGetValue(key, out string v) ? v : "";
        }

        // newClient?action=…: not signed
        Answer Client(string action, Dictionary<string, string> args, Dictionary<string, string> form)
        {
            switch (action)
            {
                case "get_server_time":
                    DateTime now = DateTime.Now;
                    return new Answer
                    {
                        Json = Ok(new Dictionary<string, object>
                        {
                            { "year", now.Year }, { "month", now.Month }, { "day", now.Day }, { "week", (int)now.DayOfWeek },
                            { "hour", now.Hour }, { "minute", now.Minute }, { "second", now.Second },
                            { "timestramp", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }
                        }),
                        Note = now.ToString("yyyy-MM-dd HH:mm:ss")
                    };
                case "get_flower_count":
                    int flowers = State.Flowers.TryGetValue(Get(args, "uid"), out int n) ? n : 0;
                    return new Answer { Json = Ok(new Dictionary<string, object> { { "flowers", flowers } }), Note = "flowers " + flowers };
                case "get_user_code_state":
                    string token = form.ContainsKey("token") ? form["token"] : Get(args, "token");
                    string gindex = form.ContainsKey("gindex") ? form["gindex"] : Get(args, "gindex");
                    int state = State.CodeStates.TryGetValue(token + "/" + gindex, out int s) ? s : 0;
                    return new Answer { Json = JsonSerializer.Serialize(new Dictionary<string, object> { { "status", state } }), Note = "state " + state };
            }
            return new Answer { Code = 404, Json = Status(-1, "no such action"), Note = "no such action" };
        }

        // the signed cloud calls
        Answer Cloud(string name, List<KeyValuePair<string, string>> query, Dictionary<string, string> args, Dictionary<string, string> form)
        {
            if (Get(args, "sign") != Sign(query, Secret))
            {
                return new Answer { Code = 403, Json = Status(-1, "sign error"), Note = "refused: sign error" };
            }
            string gindex = Get(args, "gindex");
            if (name == "cloud_down_tex")
            {
                return State.Covers.TryGetValue(gindex, out byte[] cover)
                    ? new Answer { Bytes = cover, Note = "cover " + cover.Length + " bytes" }
                    : new Answer { Code = 404, Json = Status(-1, "no cover"), Note = "no cover" };
            }
            string uid = Get(form, "uid");
            if (uid.Length == 0)
            {
                return new Answer { Code = 400, Json = Status(-1, "no user"), Note = "no user" };
            }
            string user = uid + "/" + gindex;
            switch (name)
            {
                case "cloud_flag":
                    int openlock = State.Unlocked.Contains(user) ? 1 : 0;
                    int limitfree = State.LimitFreeGames.Contains(gindex) ? 1 : 0;
                    return new Answer
                    {
                        Json = Ok(new Dictionary<string, object> { { "cloud", 1 }, { "openlock", openlock }, { "limitfree", limitfree } }),
                        Note = "openlock " + openlock + " limitfree " + limitfree
                    };
                case "cloud_save":
                    return SaveFrames(user, Get(form, "content"));
                case "cloud_load":
                    SortedDictionary<int, string> frames = State.Saves.TryGetValue(user, out SortedDictionary<int, string> f) ? f : new SortedDictionary<int, string>();
                    List<string> parts = new List<string>();
                    foreach (KeyValuePair<int, string> kv in frames)
                    {
                        parts.Add("\"" + kv.Key + "\":" + kv.Value);
                    }
                    return new Answer { Json = "{\"status\":1,\"data\":{" + string.Join(",", parts) + "}}", Note = "slots " + string.Join(",", frames.Keys) };
                case "cloud_save_ex":
                case "cloud_load_ex":
                    string kind = Get(form, "varsType");
                    if (kind != "normal" && kind != "limitfree")
                    {
                        return new Answer { Code = 400, Json = Status(-1, "bad varsType"), Note = "bad varsType" };
                    }
                    string key = user + "/" + kind;
                    if (name == "cloud_save_ex")
                    {
                        // the scripts post varsEx=varsEx=<ex string>
                        string ex = Get(form, "varsEx");
                        State.ExVars[key] = ex.StartsWith("varsEx=") ? ex.Substring(7) : ex;
                        Save();
                        return new Answer { Json = Ok(new Dictionary<string, object>()), Note = kind + " " + State.ExVars[key] };
                    }
                    string kept = State.ExVars.TryGetValue(key, out string e) ? e : "";
                    return new Answer { Json = Ok(new Dictionary<string, object> { { "varsEx", kept } }), Note = kind + " " + kept };
            }
            return new Answer { Code = 404, Json = Status(-1, "no such call"), Note = "no such call" };
        }

        // content = {"<slot>":{frame},…}
        Answer SaveFrames(string user, string content)
        {
            List<int> slots = new List<int>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(content))
                {
                    if (!State.Saves.TryGetValue(user, out SortedDictionary<int, string> frames))
                    {
                        State.Saves[user] = frames = new SortedDictionary<int, string>();
                    }
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        frames[int.Parse(p.Name)] = p.Value.GetRawText();
                        slots.Add(int.Parse(p.Name));
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException)
            {
                return new Answer { Code = 400, Json = Status(-1, "bad content"), Note = "bad content: " + e.Message };
            }
            Save();
            return new Answer { Json = Ok(new Dictionary<string, object> { { "slots", slots } }), Note = "saved " + string.Join(",", slots) };
        }

        /// <summary>Writes portal.json when there is a data folder.</summary>
        public void Save()
        {
            string file = StateFile();
            if (file != null)
            {
                Directory.CreateDirectory(DataFolder);
                File.WriteAllText(file, JsonSerializer.Serialize(State, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        static void Reply(HttpListenerContext c, int code, string json)
        {
            Reply(c, code, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8");
        }

        static void Reply(HttpListenerContext c, int code, byte[] data, string type)
        {
            try
            {
                c.Response.StatusCode = code;
                c.Response.ContentType = type;
                c.Response.ContentLength64 = data.Length;
                c.Response.OutputStream.Write(data, 0, data.Length);
                c.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
            }
        }
    }
}
