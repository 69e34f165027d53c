// Stand-in for the game's servers, written for this build: a small HTTP/1.1 server (web service pages and text files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>Answers one request; runs under <see cref="Server.StateLock"/>.</summary>
    public delegate HttpResponse HttpHandler(HttpRequest request);

    /// <summary>
    /// HTTP/1.1 over a TcpListener, one request per connection (Connection: close). Accepts origin-form
    /// ("GET /path?q") and absolute-form ("GET http://host/path?q", as sent to a proxy: the client runs with
    /// http_proxy pointing here, so every URL it names arrives here). Routes are keyed by path; the host is ignored.
    /// </summary>
    public sealed class HttpServer
    {
        const int MaxHeaderBytes = 64 * 1024;
        const int MaxBodyBytes = 16 * 1024 * 1024;

        readonly Dictionary<string, HttpHandler> m_routes = new Dictionary<string, HttpHandler>(StringComparer.OrdinalIgnoreCase);
        readonly List<(string Prefix, HttpHandler Handler)> m_prefixRoutes = new List<(string, HttpHandler)>();
        readonly int m_requestedPort;
        TcpListener m_listener;

        public Server Server { get; }
        public int Port { get; private set; }

        public HttpServer(Server server, int port)
        {
            Server = server;
            m_requestedPort = port;
            Port = port;
        }

        /// <summary>Registers (or replaces) the handler of one path, e.g. "/357/login.txt" (case-insensitive).</summary>
        public void Map(string path, HttpHandler handler) => m_routes[path] = handler;

        /// <summary>Registers a handler for every path starting with <paramref name="prefix"/> (exact paths win; longest prefix first).</summary>
        public void MapPrefix(string prefix, HttpHandler handler) => m_prefixRoutes.Add((prefix, handler));

        public void Start()
        {
            m_listener = new TcpListener(IPAddress.Loopback, m_requestedPort);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            Server.Log($"web server listening on 127.0.0.1:{Port}");
            _ = AcceptLoopAsync(m_listener);
        }

        public void Stop()
        {
            m_listener?.Stop();
            m_listener = null;
        }

        async Task AcceptLoopAsync(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException || e is InvalidOperationException) { return; }
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    HttpRequest request = await ReadRequestAsync(stream).ConfigureAwait(false);
                    if (request == null) return;
                    HttpResponse response = Route(request);
                    Server.Log($"web {request.Method} {request.Host}{request.Path} -> {response.Status} ({response.Body.Length} bytes)");
                    await WriteResponseAsync(stream, response).ConfigureAwait(false);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    Server.Log("web connection failed: " + e.Message);
                }
            }
        }

        HttpResponse Route(HttpRequest request)
        {
            HttpHandler handler;
            if (!m_routes.TryGetValue(request.Path, out handler))
                handler = m_prefixRoutes
                    .Where(r => request.Path.StartsWith(r.Prefix, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(r => r.Prefix.Length)
                    .Select(r => r.Handler)
                    .FirstOrDefault();
            if (handler == null)
                return HttpResponse.NotFound(request.Path);
            try
            {
                lock (Server.StateLock) return handler(request) ?? HttpResponse.NotFound(request.Path);
            }
            catch (Exception e)
            {
                Server.Log($"web handler for {request.Path} failed: {e}");
                return HttpResponse.Text("server error", 500);
            }
        }

        /// <summary>Reads request line, headers and a Content-Length body; null when the client sent nothing usable.</summary>
        async Task<HttpRequest> ReadRequestAsync(NetworkStream stream)
        {
            // Read up to the blank line ending the headers; keep whatever body bytes came with it.
            var received = new MemoryStream();
            byte[] buffer = new byte[8192];
            int headerEnd;
            while ((headerEnd = IndexOfBlankLine(received)) < 0)
            {
                if (received.Length > MaxHeaderBytes) { await WriteResponseAsync(stream, HttpResponse.Text("headers too large", 431)).ConfigureAwait(false); return null; }
                int count = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
                if (count == 0) return null;
                received.Write(buffer, 0, count);
            }

            byte[] all = received.ToArray();
            string[] lines = Encoding.ASCII.GetString(all, 0, headerEnd).Split("\r\n");
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length < 3)
            {
                Server.Log("web bad request line: " + lines[0]);
                await WriteResponseAsync(stream, HttpResponse.Text("bad request", 400)).ConfigureAwait(false);
                return null;
            }

            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            string method = requestLine[0].ToUpperInvariant();
            string target = requestLine[1];
            string host = headers.TryGetValue("Host", out string h) ? h : "";

            // Absolute-form (proxy request): strip "http://host".
            int schemeEnd = target.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd > 0 && !target.StartsWith("/"))
            {
                int pathStart = target.IndexOf('/', schemeEnd + 3);
                host = pathStart < 0 ? target.Substring(schemeEnd + 3) : target.Substring(schemeEnd + 3, pathStart - schemeEnd - 3);
                target = pathStart < 0 ? "/" : target.Substring(pathStart);
            }
            int question = target.IndexOf('?');
            string path = WebUtility.UrlDecode(question < 0 ? target : target.Substring(0, question));
            string query = question < 0 ? "" : target.Substring(question + 1);

            // Body: exactly Content-Length bytes.
            int length = headers.TryGetValue("Content-Length", out string cl) && int.TryParse(cl, out int n) ? n : 0;
            if (length < 0 || length > MaxBodyBytes)
            {
                await WriteResponseAsync(stream, HttpResponse.Text("bad Content-Length", 400)).ConfigureAwait(false);
                return null;
            }
            if (length > 0 && headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                await stream.WriteAsync(cont, 0, cont.Length).ConfigureAwait(false);
            }
            var body = new MemoryStream();
            int bodyStart = headerEnd + 4;
            body.Write(all, bodyStart, Math.Min(all.Length - bodyStart, length));
            while (body.Length < length)
            {
                int count = await stream.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, length - body.Length)).ConfigureAwait(false);
                if (count == 0) break;
                body.Write(buffer, 0, count);
            }
            byte[] bodyBytes = body.ToArray();

            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            HttpRequest.ParseUrlEncoded(query, fields);
            string contentType = headers.TryGetValue("Content-Type", out string ct) ? ct : "";
            if (bodyBytes.Length > 0 && (contentType.Length == 0 || contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)))
                HttpRequest.ParseUrlEncoded(Encoding.UTF8.GetString(bodyBytes), fields);

            return new HttpRequest(Server, method, path, host, fields, bodyBytes);
        }

        static int IndexOfBlankLine(MemoryStream received)
        {
            byte[] data = received.GetBuffer();
            int length = (int)received.Length;
            for (int i = 0; i + 3 < length; i++)
                if (data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n')
                    return i;
            return -1;
        }

        static async Task WriteResponseAsync(NetworkStream stream, HttpResponse response)
        {
            string head = $"HTTP/1.1 {response.Status} {ReasonPhrase(response.Status)}\r\n" +
                          $"Content-Type: {response.ContentType}\r\n" +
                          $"Content-Length: {response.Body.Length}\r\n" +
                          "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            await stream.WriteAsync(headBytes, 0, headBytes.Length).ConfigureAwait(false);
            await stream.WriteAsync(response.Body, 0, response.Body.Length).ConfigureAwait(false);
            await stream.FlushAsync().ConfigureAwait(false);
        }

        static string ReasonPhrase(int status) => status switch
        {
            100 => "Continue",
            200 => "OK",
            400 => "Bad Request",
            404 => "Not Found",
            405 => "Method Not Allowed",
            431 => "Request Header Fields Too Large",
            500 => "Internal Server Error",
            _ => "Status",
        };
    }
}
