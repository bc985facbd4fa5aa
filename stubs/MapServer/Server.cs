// The plain stand-in of the game's map and content server.
// A small HTTP/1.1 server on 127.0.0.1 that answers GET and HEAD from its data folder. It takes
// absolute-form requests (as sent through an http_proxy setting) and answers by path, ignoring
// the host. Storage paths are file paths under the data folder; /translator, /ip2, /map and
// /MapServer5.3/locate are computed from the cities it has.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MapServer
{
    public static class Server
    {
        /// <summary>The map server version the game compares with MapDownloader.serviceVer.</summary>
        public const string Version = "3.4";

        private static TcpListener listener;
        private static Thread acceptThread;
        private static string dataDir;

        /// <summary>The data folder copied beside the assembly.</summary>
        public static string DefaultDataDir
        {
            get { return Path.Combine(AppContext.BaseDirectory, "data"); }
        }

        /// <summary>The port it listens on, 0 when stopped.</summary>
        public static int Port { get; private set; }

        /// <summary>
        /// Starts serving dataDir on 127.0.0.1:port (0 picks a free port) in the background and
        /// returns the port.
        /// </summary>
        public static int Start(string dataDirectory, int port)
        {
            if (listener != null)
                throw new InvalidOperationException("MapServer is already running on port " + Port);
            dataDir = Path.GetFullPath(dataDirectory);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener own = listener;
            acceptThread = new Thread(() => acceptLoop(own));
            acceptThread.IsBackground = true;
            acceptThread.Name = "MapServer";
            acceptThread.Start();
            return Port;
        }

        public static void Stop()
        {
            if (listener == null)
                return;
            listener.Stop();
            acceptThread.Join();
            listener = null;
            acceptThread = null;
            Port = 0;
        }

        private static void acceptLoop(TcpListener own)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = own.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return; // stopped
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => handle(client));
            }
        }

        private static void handle(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    string head = readHead(stream);
                    if (head == null)
                        return;
                    string[] lines = head.Split("\r\n");
                    string[] parts = lines[0].Split(' ');
                    if (parts.Length < 3)
                    {
                        send(stream, false, 400, "Bad Request", "text/plain", Encoding.ASCII.GetBytes("bad request\n"));
                        return;
                    }
                    string method = parts[0];
                    string target = parts[1];
                    bool head_only = method == "HEAD";
                    if (method != "GET" && !head_only)
                    {
                        log(method, target, 405);
                        send(stream, false, 405, "Method Not Allowed", "text/plain", Encoding.ASCII.GetBytes("only GET and HEAD\n"));
                        return;
                    }
                    Answer answer = answerFor(target);
                    log(method, target, answer.status);
                    if (answer.status == 200)
                        send(stream, head_only, 200, "OK", answer.contentType, answer.body);
                    else
                        send(stream, head_only, 404, "Not Found", "text/plain", Encoding.ASCII.GetBytes("not found\n"));
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>Reads the request line and headers (up to the blank line) as UTF-8.</summary>
        private static string readHead(NetworkStream stream)
        {
            MemoryStream buffer = new MemoryStream();
            byte[] one = new byte[1];
            int matched = 0; // bytes of "\r\n\r\n" seen at the end
            while (buffer.Length < 65536)
            {
                int n = stream.Read(one, 0, 1);
                if (n == 0)
                    return null;
                buffer.WriteByte(one[0]);
                byte b = one[0];
                if ((b == '\r' && (matched == 0 || matched == 2)) || (b == '\n' && (matched == 1 || matched == 3)))
                    matched++;
                else
                    matched = b == '\r' ? 1 : 0;
                if (matched == 4)
                    return Encoding.UTF8.GetString(buffer.ToArray(), 0, (int)buffer.Length - 4);
            }
            return null;
        }

        private static void send(NetworkStream stream, bool headOnly, int status, string reason, string contentType, byte[] body)
        {
            string header = "HTTP/1.1 " + status + " " + reason + "\r\n"
                + "Content-Type: " + contentType + "\r\n"
                + "Content-Length: " + body.Length + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(header);
            stream.Write(h, 0, h.Length);
            if (!headOnly)
                stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        private static void log(string method, string target, int status)
        {
            Console.Error.WriteLine("MapServer: " + method + " " + target + " " + status);
        }

        internal class Answer
        {
            public int status;
            public string contentType;
            public byte[] body;
        }

        private static Answer notFound()
        {
            return new Answer { status = 404 };
        }

        private static Answer xml(string text)
        {
            return new Answer { status = 200, contentType = "text/xml; charset=utf-8", body = Encoding.UTF8.GetBytes(text) };
        }

        /// <summary>Answers a request target (origin-form or absolute-form) by its path.</summary>
        internal static Answer answerFor(string target)
        {
            // Absolute form: drop scheme and host, keep the path and query.
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                int slash = target.IndexOf('/', scheme + 3);
                target = slash >= 0 ? target.Substring(slash) : "/";
            }
            string path = target;
            string query = "";
            int q = target.IndexOf('?');
            if (q >= 0)
            {
                path = target.Substring(0, q);
                query = target.Substring(q + 1);
            }
            path = Uri.UnescapeDataString(path);
            if (path.Contains(".."))
                return notFound();

            Dictionary<string, string> args = parseQuery(query);
            List<City> cities = City.LoadAll(dataDir);
            switch (path)
            {
                case "/translator":
                    return xml(Translator.Answer(cities, args.ContainsKey("cityname") ? args["cityname"] : "", args.GetValueOrDefault("towns") == "yes"));
                case "/ip2":
                    foreach (City c in cities)
                        if (c.Playable)
                            return xml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><osm>" + c.ToXml() + "</osm>");
                    return notFound();
                case "/MapServer5.3/locate":
                    // the playable city whose map nodes lie nearest the point
                    double lat, lon, best = double.MaxValue;
                    City near = null;
                    if (!double.TryParse(args.GetValueOrDefault("lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                        || !double.TryParse(args.GetValueOrDefault("lon"), NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                        return notFound();
                    foreach (City c in cities)
                    {
                        double d = c.Playable ? c.DistanceTo(lat, lon) : double.MaxValue;
                        if (d < best) { best = d; near = c; }
                    }
                    return near == null ? notFound() : xml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><osm>" + near.ToXml() + "</osm>");
                case "/map":
                    string id = args.ContainsKey("cityID") ? args["cityID"] : "";
                    foreach (City c in cities)
                        if (c.Id == id && c.MapFile != null)
                            return xml(File.ReadAllText(c.MapFile));
                    return notFound();
            }

            string file = Path.Combine(dataDir, path.TrimStart('/'));
            if (path.Length > 1 && File.Exists(file))
                return new Answer { status = 200, contentType = contentTypeOf(file), body = File.ReadAllBytes(file) };
            return notFound();
        }

        private static string contentTypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": return "text/xml; charset=utf-8";
                case ".png": return "image/png";
                case ".txt": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        private static Dictionary<string, string> parseQuery(string query)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string k = eq >= 0 ? pair.Substring(0, eq) : pair;
                string v = eq >= 0 ? pair.Substring(eq + 1) : "";
                args[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
            }
            return args;
        }
    }
}
