// Stand-in for the game's servers, written for this build: the JSON answers of the web service pages.
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    /// <summary>A flat JSON object, keys in the given order, UTF-8 with Chinese text written as is (LitJson reads both).</summary>
    public static class JsonReply
    {
        static readonly JsonWriterOptions Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Values may be string, int, long, bool or null.</summary>
        public static HttpResponse Object(params (string Key, object Value)[] fields)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, Options))
            {
                w.WriteStartObject();
                foreach ((string key, object value) in fields)
                {
                    switch (value)
                    {
                        case null: w.WriteNull(key); break;
                        case string s: w.WriteString(key, s); break;
                        case int i: w.WriteNumber(key, i); break;
                        case long l: w.WriteNumber(key, l); break;
                        case uint u: w.WriteNumber(key, u); break;
                        case bool b: w.WriteBoolean(key, b); break;
                        default: throw new System.ArgumentException($"JSON value of type {value.GetType()} for '{key}'");
                    }
                }
                w.WriteEndObject();
            }
            return HttpResponse.Bytes(stream.ToArray(), "application/json; charset=utf-8");
        }
    }
}
