// Stand-in for LitJson, written for this build on Newtonsoft.Json: JsonMapper and JsonData as the project uses them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonException : Exception
    {
        public JsonException() { }
        public JsonException(string message) : base(message) { }
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    public class JsonData : IEnumerable, IEquatable<JsonData>
    {
        JsonType m_Type;
        object m_Value;                             // string, int, long, double, bool
        List<KeyValuePair<string, JsonData>> m_Object;  // ordered properties
        List<JsonData> m_Array;

        public JsonData() { }
        public JsonData(bool b) { m_Type = JsonType.Boolean; m_Value = b; }
        public JsonData(int n) { m_Type = JsonType.Int; m_Value = n; }
        public JsonData(long n) { m_Type = JsonType.Long; m_Value = n; }
        public JsonData(double n) { m_Type = JsonType.Double; m_Value = n; }
        public JsonData(string s) { m_Type = JsonType.String; m_Value = s; }
        public JsonData(object obj)
        {
            // A null argument gives an empty JsonData here, and a float is stored as a double.
            // LitJson's constructor accepts only bool, double, int, long and string and throws
            // ArgumentException for anything else, null included.
            switch (obj)
            {
                case null: break;
                case bool b: m_Type = JsonType.Boolean; m_Value = b; break;
                case int i: m_Type = JsonType.Int; m_Value = i; break;
                case long l: m_Type = JsonType.Long; m_Value = l; break;
                case double d: m_Type = JsonType.Double; m_Value = d; break;
                case float f: m_Type = JsonType.Double; m_Value = (double)f; break;
                case string s: m_Type = JsonType.String; m_Value = s; break;
                default: throw new ArgumentException("Unable to wrap the given object with JsonData");
            }
        }

        public static implicit operator JsonData(bool data) { return new JsonData(data); }
        public static implicit operator JsonData(int data) { return new JsonData(data); }
        public static implicit operator JsonData(long data) { return new JsonData(data); }
        public static implicit operator JsonData(double data) { return new JsonData(data); }
        public static implicit operator JsonData(string data) { return new JsonData(data); }

        public static explicit operator bool(JsonData data)
        {
            if (data == null || data.m_Type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return (bool)data.m_Value;
        }
        public static explicit operator int(JsonData data)
        {
            if (data == null || data.m_Type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)data.m_Value;
        }
        public static explicit operator long(JsonData data)
        {
            if (data == null || (data.m_Type != JsonType.Long && data.m_Type != JsonType.Int)) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return Convert.ToInt64(data.m_Value);
        }
        public static explicit operator double(JsonData data)
        {
            if (data == null || data.m_Type != JsonType.Double) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return (double)data.m_Value;
        }
        public static explicit operator string(JsonData data)
        {
            if (data == null) return null;
            if (data.m_Type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)data.m_Value;
        }

        void EnsureObject()
        {
            if (m_Type == JsonType.Object) return;
            if (m_Type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            m_Type = JsonType.Object;
            m_Object = new List<KeyValuePair<string, JsonData>>();
        }
        void EnsureArray()
        {
            if (m_Type == JsonType.Array) return;
            if (m_Type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            m_Type = JsonType.Array;
            m_Array = new List<JsonData>();
        }

        public JsonData this[string prop_name]
        {
            get
            {
                EnsureObject();
                foreach (KeyValuePair<string, JsonData> p in m_Object) if (p.Key == prop_name) return p.Value;
                throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the dictionary.");
            }
            set
            {
                EnsureObject();
                int i = m_Object.FindIndex(p => p.Key == prop_name);
                if (i >= 0) m_Object[i] = new KeyValuePair<string, JsonData>(prop_name, value);
                else m_Object.Add(new KeyValuePair<string, JsonData>(prop_name, value));
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (m_Type == JsonType.Object) return m_Object[index].Value;
                EnsureArray();
                return m_Array[index];
            }
            set
            {
                if (m_Type == JsonType.Object) { m_Object[index] = new KeyValuePair<string, JsonData>(m_Object[index].Key, value); return; }
                EnsureArray();
                m_Array[index] = value;
            }
        }

        /// <summary>As LitJson: enumerating an array gives its items; an object gives its values.</summary>
        public IEnumerator GetEnumerator()
        {
            if (m_Type == JsonType.Array) return m_Array.GetEnumerator();
            if (m_Type == JsonType.Object)
            {
                List<JsonData> values = new List<JsonData>();
                foreach (KeyValuePair<string, JsonData> p in m_Object) values.Add(p.Value);
                return values.GetEnumerator();
            }
            throw new InvalidOperationException("Instance of JsonData is not a collection");
        }

        internal JToken ToToken()
        {
            switch (m_Type)
            {
                case JsonType.Object:
                    JObject o = new JObject();
                    foreach (KeyValuePair<string, JsonData> p in m_Object) o[p.Key] = p.Value == null ? JValue.CreateNull() : p.Value.ToToken();
                    return o;
                case JsonType.Array:
                    JArray a = new JArray();
                    foreach (JsonData d in m_Array) a.Add(d == null ? JValue.CreateNull() : d.ToToken());
                    return a;
                case JsonType.None: return JValue.CreateNull();
                default: return new JValue(m_Value);
            }
        }

        internal static JsonData FromToken(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    JsonData o = new JsonData();
                    o.EnsureObject();
                    foreach (JProperty p in ((JObject)t).Properties()) o.m_Object.Add(new KeyValuePair<string, JsonData>(p.Name, FromToken(p.Value)));
                    return o;
                case JTokenType.Array:
                    JsonData a = new JsonData();
                    a.EnsureArray();
                    foreach (JToken item in (JArray)t) a.m_Array.Add(FromToken(item));
                    return a;
                case JTokenType.Integer:
                    object v = ((JValue)t).Value;
                    if (v is System.Numerics.BigInteger) return new JsonData(double.Parse(t.ToString(), CultureInfo.InvariantCulture));
                    long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                    return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                case JTokenType.Float: return new JsonData(Convert.ToDouble(((JValue)t).Value, CultureInfo.InvariantCulture));
                case JTokenType.Boolean: return new JsonData((bool)((JValue)t).Value);
                case JTokenType.String: return new JsonData((string)((JValue)t).Value);
                // JToken.Parse uses Newtonsoft's default date handling, which turns date-like
                // strings into Date tokens. This case then yields the token's reformatted text
                // rather than the characters in the input, whereas LitJson keeps the original
                // string.
                case JTokenType.Date: return new JsonData(t.ToString());
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return new JsonData(t.ToString());
            }
        }

        /// <summary>As LitJson: a scalar gives its value as text; an object or array gives JSON.</summary>
        public override string ToString()
        {
            switch (m_Type)
            {
                case JsonType.String: return (string)m_Value;
                case JsonType.Boolean: return (bool)m_Value ? "True" : "False";
                case JsonType.Int:
                case JsonType.Long: return Convert.ToString(m_Value, CultureInfo.InvariantCulture);
                case JsonType.Double: return ((double)m_Value).ToString(CultureInfo.InvariantCulture);
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                default: return "Uninitialized JsonData";
            }
        }

        public bool Equals(JsonData x) { return x != null && x.m_Type == m_Type && JToken.DeepEquals(ToToken(), x.ToToken()); }
        public override bool Equals(object obj) { return obj is JsonData d && Equals(d); }
        public override int GetHashCode() { return m_Value != null ? m_Value.GetHashCode() : (int)m_Type; }
    }

    public static class JsonMapper
    {
        static JsonSerializerSettings Settings
        {
            get { return new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, ContractResolver = new FieldsAndPropertiesResolver() }; }
        }

        public static JsonData ToObject(string json)
        {
            try
            {
                JToken t = JToken.Parse(json);
                return JsonData.FromToken(t);
            }
            catch (JsonReaderException e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
        }
        public static JsonData ToObject(TextReader reader) { return ToObject(reader.ReadToEnd()); }
        public static T ToObject<T>(string json)
        {
            try { return JsonConvert.DeserializeObject<T>(json, Settings); }
            catch (Newtonsoft.Json.JsonException e) { throw new JsonException(e.Message, e); }
        }
        public static T ToObject<T>(TextReader reader) { return ToObject<T>(reader.ReadToEnd()); }
        public static object ToObject(string json, Type type)
        {
            try { return JsonConvert.DeserializeObject(json, type, Settings); }
            catch (Newtonsoft.Json.JsonException e) { throw new JsonException(e.Message, e); }
        }
    }

    /// <summary>LitJson maps public fields and public properties.</summary>
    sealed class FieldsAndPropertiesResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<System.Reflection.MemberInfo> list = new List<System.Reflection.MemberInfo>();
            list.AddRange(objectType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance));
            list.AddRange(objectType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance));
            return list;
        }
    }
}
