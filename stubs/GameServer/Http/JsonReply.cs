// Stand-in for the game's servers, written for this build: the JSON answers of the web service pages.
using System.Collections;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    /// <summary>A JSON object (values, nested objects, arrays), keys in the given order, UTF-8 with Chinese text written as is (LitJson reads both).</summary>
    public static class JsonReply
    {
        static readonly JsonWriterOptions Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Values may be string, int, long, uint, bool, null, a nested object ((string, object)[]) or a list of values
        /// (any other IEnumerable, e.g. a list of (string, object)[] rows).
        /// </summary>
        public static HttpResponse Object(params (string Key, object Value)[] fields)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, Options))
                WriteObject(w, fields);
            return HttpResponse.Bytes(stream.ToArray(), "application/json; charset=utf-8");
        }

        static void WriteObject(Utf8JsonWriter w, (string Key, object Value)[] fields)
        {
            w.WriteStartObject();
            foreach ((string key, object value) in fields)
            {
                w.WritePropertyName(key);
                WriteValue(w, key, value);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, string key, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case int i: w.WriteNumberValue(i); break;
                case long l: w.WriteNumberValue(l); break;
                case uint u: w.WriteNumberValue(u); break;
                case bool b: w.WriteBooleanValue(b); break;
                case (string, object)[] obj: WriteObject(w, obj); break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object item in list) WriteValue(w, key, item);
                    w.WriteEndArray();
                    break;
                default: throw new System.ArgumentException($"JSON value of type {value.GetType()} for '{key}'");
            }
        }
    }
}
