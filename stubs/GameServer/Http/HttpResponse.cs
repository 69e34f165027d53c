// Stand-in for the game's servers, written for this build: what a route handler answers.
using System.Text;

namespace GameServer
{
    public sealed class HttpResponse
    {
        public int Status { get; }
        public string ContentType { get; }
        public byte[] Body { get; }

        public HttpResponse(int status, string contentType, byte[] body)
        {
            Status = status;
            ContentType = contentType;
            Body = body ?? new byte[0];
        }

        public static HttpResponse Text(string text, int status = 200) =>
            new HttpResponse(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text ?? ""));

        public static HttpResponse Json(string json) =>
            new HttpResponse(200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json ?? ""));

        public static HttpResponse Bytes(byte[] body, string contentType = "application/octet-stream") =>
            new HttpResponse(200, contentType, body);

        public static HttpResponse NotFound(string path) => Text("not found: " + path, 404);
    }
}
