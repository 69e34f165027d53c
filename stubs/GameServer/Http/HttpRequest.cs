// Stand-in for the game's servers, written for this build: one HTTP request as the route handlers see it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace GameServer
{
    public sealed class HttpRequest
    {
        public Server Server { get; }
        public string Method { get; }
        /// <summary>Path without host and query, e.g. "/357/login.txt".</summary>
        public string Path { get; }
        /// <summary>Host from the absolute-form target or the Host header (for logs only; routes ignore it).</summary>
        public string Host { get; }
        /// <summary>Query fields and, for a form-urlencoded POST, the form fields (form wins on a clash).</summary>
        public Dictionary<string, string> Fields { get; }
        public byte[] Body { get; }

        public HttpRequest(Server server, string method, string path, string host, Dictionary<string, string> fields, byte[] body)
        {
            Server = server;
            Method = method;
            Path = path;
            Host = host;
            Fields = fields ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Body = body ?? new byte[0];
        }

        public string Field(string name) => Fields.TryGetValue(name, out string value) ? value : null;

        /// <summary>Adds the fields of "a=1&amp;b=x+y" (URL-decoded) to <paramref name="fields"/>.</summary>
        public static void ParseUrlEncoded(string text, Dictionary<string, string> fields)
        {
            if (string.IsNullOrEmpty(text)) return;
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                fields[name] = value;
            }
        }
    }
}
