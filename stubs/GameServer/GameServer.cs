// Stand-in for the game's server: serves the data XML files and the streamed assets, takes the tracking call, and answers the servlet calls (login, getaccount, refreshsession, startcombat, checktransaction, the buffered POST) over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// GET xml/&lt;test group&gt;/&lt;name&gt;.xml serves &lt;dataFolder&gt;/&lt;name&gt;.xml; GET StreamedAssets/&lt;path&gt; serves
    /// &lt;dataFolder&gt;/StreamedAssets/&lt;path&gt;; a POST to tracking/login is the tracking call. A GET whose query holds
    /// n=&lt;function&gt;&amp;c=&lt;params&gt; is a servlet call; a POST is a flush of buffered calls (form fields
    /// count, t&lt;i&gt;, f&lt;i&gt;). Answers use the ';' form Response.Parse reads:
    /// errorCode;currentTimeMillis;currency;premium;xp;userLevel;worldMapPosition;inConstruction;messageWaiting;v0;...
    /// </summary>
    public class Server
    {
        // ErrorCode.SUCCESS, SESSION_NOT_VALID and ACTION_NOT_POSSIBLE of the game's ErrorCode.cs.
        const int Success = 0;
        const int SessionNotValid = 1;
        const int ActionNotPossible = 5;

        readonly string dataFolder;
        readonly object sync = new object();
        readonly Dictionary<string, int> accountByDevice = new Dictionary<string, int>();
        readonly Dictionary<int, int> accountBySession = new Dictionary<int, int>();
        int lastSession;
        int lastAccount;
        int lastCombat;
        HttpListener listener;
        Thread thread;

        /// <summary>One line per request: "xml &lt;group&gt;/&lt;file&gt;", "streamed &lt;path&gt;", "tracking &lt;udid&gt; &lt;platform&gt;", "get &lt;function&gt; &lt;params&gt;", or
        /// "post &lt;function&gt; &lt;params&gt;" for each buffered call of a POST. Lock it while reading.</summary>
        public List<string> Log { get; } = new List<string>();

        public Server() : this(Path.Combine(AppContext.BaseDirectory, "data"))
        {
        }

        public Server(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        /// <summary>Listens on 127.0.0.1; port 0 picks a free one. Returns the base URL, ending in "/".</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string baseUrl = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return baseUrl;
        }

        public void Stop()
        {
            if (listener == null)
                return;
            listener.Close();
            thread.Join();
            listener = null;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Write("error " + e.Message);
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string raw = request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            string query = q < 0 ? string.Empty : raw.Substring(q + 1);

            if (request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                Dictionary<string, string> form = ParseForm(body);
                if (path == "/tracking/login")
                {
                    form.TryGetValue("udid", out string udid);
                    form.TryGetValue("platform", out string platform);
                    Write("tracking " + udid + " " + platform);
                    Answer(context, 200, "text/plain", "ok");
                    return;
                }
                int count;
                if (!form.TryGetValue("count", out string countText) || !int.TryParse(countText, out count))
                    count = 0;
                for (int i = 0; i < count; i++)
                {
                    if (!form.TryGetValue("f" + i, out string call))
                        continue;
                    ParseCall(call, out string function, out string parameters);
                    Write("post " + function + " " + parameters);
                }
                Answer(context, 200, "text/plain", Reply(Success, "0"));
                return;
            }

            string[] segments = path.Trim('/').Split('/');
            if (segments.Length == 3 && segments[0] == "xml" && segments[2].EndsWith(".xml", StringComparison.Ordinal))
            {
                string file = Path.Combine(dataFolder, Path.GetFileName(Uri.UnescapeDataString(segments[2])));
                Write("xml " + segments[1] + "/" + segments[2]);
                if (File.Exists(file))
                    Answer(context, 200, "text/xml", File.ReadAllText(file));
                else
                    Answer(context, 404, "text/plain", "not found");
                return;
            }

            if (segments.Length > 1 && segments[0] == "StreamedAssets")
            {
                string name = Uri.UnescapeDataString(path.Trim('/').Substring(segments[0].Length + 1));
                string file = Path.Combine(dataFolder, segments[0], name);
                Write("streamed " + name);
                if (File.Exists(file))
                    Answer(context, 200, "application/octet-stream", File.ReadAllText(file));
                else
                    Answer(context, 404, "text/plain", "not found");
                return;
            }

            if (query.StartsWith("n=", StringComparison.Ordinal))
            {
                ParseCall(query, out string function, out string parameters);
                Write("get " + function + " " + parameters);
                Answer(context, 200, "text/plain", Call(function, parameters));
                return;
            }

            Answer(context, 404, "text/plain", "not found");
        }

        /// <summary>The answer to one servlet GET, by its function name.</summary>
        string Call(string function, string parameters)
        {
            string[] p = parameters.Split(';');
            lock (sync)
            {
                switch (function)
                {
                    case "login":
                    {
                        // params: 0;deviceID;deviceType;appVersion; one account per device, a new
                        // session per login.
                        string device = p.Length > 1 ? p[1] : string.Empty;
                        if (!accountByDevice.TryGetValue(device, out int account))
                        {
                            account = ++lastAccount;
                            accountByDevice[device] = account;
                        }
                        int session = ++lastSession;
                        accountBySession[session] = account;
                        return Reply(Success, session.ToString());
                    }
                    case "getaccount":
                    {
                        if (int.TryParse(p[0], out int session) && accountBySession.TryGetValue(session, out int account))
                            return Reply(Success, account.ToString());
                        return Reply(SessionNotValid, "0");
                    }
                    case "startcombat":
                        // A new combat id per combat started.
                        return Reply(Success, (++lastCombat).ToString());
                    case "checktransaction":
                        // No purchase is ever confirmed as paid.
                        return Reply(ActionNotPossible, "0");
                    default:
                        return Reply(Success, "0");
                }
            }
        }

        static string Reply(int errorCode, string value)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return errorCode + ";" + now + ";0;0;0;0;0;0;0;" + value;
        }

        /// <summary>Splits "n=&lt;function&gt;&amp;c=&lt;params&gt;"; the params are taken whole, up to the end.</summary>
        static void ParseCall(string call, out string function, out string parameters)
        {
            function = string.Empty;
            parameters = string.Empty;
            int c = call.IndexOf("&c=", StringComparison.Ordinal);
            string head = c < 0 ? call : call.Substring(0, c);
            if (head.StartsWith("n=", StringComparison.Ordinal))
                function = Uri.UnescapeDataString(head.Substring(2));
            if (c >= 0)
                parameters = Uri.UnescapeDataString(call.Substring(c + 3));
        }

        /// <summary>Reads an application/x-www-form-urlencoded body.</summary>
        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[key] = value;
            }
            return form;
        }

        static void Answer(HttpListenerContext context, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            // No connection outlives its answer, so that once Stop is called no request reaches a closed listener.
            context.Response.KeepAlive = false;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        void Write(string line)
        {
            lock (Log)
                Log.Add(line);
            Console.WriteLine("[server] " + line);
        }
    }
}
