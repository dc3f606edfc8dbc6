// Part of the plain stand-in for Unity's engine API (not Unity's code): WWW for file://, jar:file:// (an APK
// entry or an unpacked folder) and http(s). Requests finish inside the constructor. UNITY_WWW_HOSTMAP
// ("host=http://127.0.0.1:PORT;host2=...") maps host names; an unmapped http(s) host fails as off line.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        byte[] data = Array.Empty<byte>();
        string err;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            try
            {
                Fetch(url ?? "", postData);
            }
            catch (Exception e)
            {
                err = e.Message;
            }
        }

        public string error => err;

        public byte[] bytes => data;

        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                t.LoadImage(data);
                return t;
            }
        }

        /// <summary>
        /// This is always true because the request finishes in the constructor, unlike Unity's WWW,
        /// which runs asynchronously and reports done only later.
        /// </summary>
        public bool isDone => true;

        // Unity frees the native request here; the stand-in holds nothing native
        public void Dispose()
        {
        }

        void Fetch(string url, byte[] postData)
        {
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring(11);
                int bang = rest.IndexOf("!/", StringComparison.Ordinal);
                if (bang < 0)
                {
                    ReadFile(rest);
                    return;
                }
                string apk = rest.Substring(0, bang);
                string entry = rest.Substring(bang + 2);
                if (Directory.Exists(apk))
                {
                    ReadFile(Path.Combine(apk, entry));
                    return;
                }
                using (ZipArchive zip = ZipFile.OpenRead(apk))
                {
                    ZipArchiveEntry e = zip.GetEntry(entry);
                    if (e == null)
                    {
                        err = "Couldn't open file " + url;
                        return;
                    }
                    using (Stream s = e.Open())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        data = ms.ToArray();
                    }
                }
            }
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(url.Substring(7));
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Http(url, postData);
            }
            else
            {
                err = "Unsupported URL";
            }
        }

        void ReadFile(string path)
        {
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
            else
            {
                err = "Couldn't open file " + path;
            }
        }

        void Http(string url, byte[] postData)
        {
            int start = url.IndexOf("://", StringComparison.Ordinal) + 3;
            int end = url.IndexOfAny(new[] { '/', '?', '#' }, start);
            if (end < 0)
            {
                end = url.Length;
            }
            string host = url.Substring(start, end - start);
            host = host.Substring(host.LastIndexOf('@') + 1);
            string hostName = host.Split(':')[0];
            string target = null;
            foreach (string pair in (Environment.GetEnvironmentVariable("UNITY_WWW_HOSTMAP") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq > 0 ? pair.Substring(0, eq).Trim() : "";
                if (key.Length > 0 && (string.Equals(key, host, StringComparison.OrdinalIgnoreCase) || string.Equals(key, hostName, StringComparison.OrdinalIgnoreCase)))
                {
                    target = pair.Substring(eq + 1).Trim().TrimEnd('/');
                    break;
                }
            }
            if (target == null)
            {
                err = "Cannot resolve destination host";
                return;
            }
            using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target + url.Substring(end)))
            {
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = client.Send(request))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        response.Content.ReadAsStream().CopyTo(ms);
                        data = ms.ToArray();
                    }
                    if ((int)response.StatusCode >= 400)
                    {
                        err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
        }

        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ')
                {
                    sb.Append('+');
                }
                else if (b < 0x20 || b > 0x7E || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf((char)b) >= 0)
                {
                    sb.Append('%').Append(b.ToString("x2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }
    }
}
