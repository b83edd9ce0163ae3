// Stand-in for the Boomlagoon JSON library (Boomlagoon.JSON: JSONObject, JSONArray, JSONValue) that GameOps.cs and
// the game use; only the members they call, parsing and writing through System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONValue
    {
        private readonly object value; // string, double, bool, JSONObject, JSONArray or null

        public JSONValue(string str) { value = str; }
        private JSONValue(object v) { value = v; }

        public string Str { get { return value as string; } }
        public double Number { get { return (double)value; } }
        public bool Boolean { get { return (bool)value; } }
        public JSONObject Obj { get { return value as JSONObject; } }
        internal JSONArray Array { get { return value as JSONArray; } }

        public static implicit operator JSONValue(string str) { return new JSONValue(str); }
        public static implicit operator JSONValue(double number) { return new JSONValue((object)number); }
        public static implicit operator JSONValue(bool boolean) { return new JSONValue((object)boolean); }
        public static implicit operator JSONValue(JSONObject obj) { return new JSONValue((object)obj); }
        public static implicit operator JSONValue(JSONArray array) { return new JSONValue((object)array); }

        internal static void Write(Utf8JsonWriter w, JSONValue v)
        {
            switch (v == null ? null : v.value)
            {
                case string s: w.WriteStringValue(s); break;
                case double d: w.WriteNumberValue(d); break;
                case bool b: w.WriteBooleanValue(b); break;
                case JSONObject o: o.Write(w); break;
                case JSONArray a: a.Write(w); break;
                default: w.WriteNullValue(); break;
            }
        }

        internal static JSONValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Object: return JSONObject.From(e);
                case JsonValueKind.Array: return JSONArray.From(e);
                default: return null;
            }
        }

        internal static string Text(System.Action<Utf8JsonWriter> write)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                write(w);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    public class JSONObject
    {
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public JSONValue this[string key]
        {
            get { JSONValue v; values.TryGetValue(key, out v); return v; }
            set { values[key] = value; }
        }

        public bool ContainsKey(string key) { return values.ContainsKey(key); }
        public void Add(string key, JSONValue value) { values[key] = value; }
        public void Remove(string key) { values.Remove(key); }

        public string GetString(string key) { return this[key].Str; }
        public double GetNumber(string key) { return this[key].Number; }
        public JSONObject GetObject(string key) { return this[key].Obj; }
        public JSONArray GetArray(string key) { return this[key].Array; }

        public static JSONObject Parse(string json)
        {
            try { using (var doc = JsonDocument.Parse(json)) return doc.RootElement.ValueKind == JsonValueKind.Object ? From(doc.RootElement) : null; }
            catch (JsonException) { return null; } // as Boomlagoon: null for text that is not a JSON object
        }

        internal static JSONObject From(JsonElement e)
        {
            var o = new JSONObject();
            foreach (var p in e.EnumerateObject()) o.values[p.Name] = JSONValue.From(p.Value);
            return o;
        }

        internal void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (var p in values) { w.WritePropertyName(p.Key); JSONValue.Write(w, p.Value); }
            w.WriteEndObject();
        }

        public override string ToString() { return JSONValue.Text(Write); }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        public int Length { get { return values.Count; } }
        public void Add(JSONValue value) { values.Add(value); }
        public void Clear() { values.Clear(); }

        public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }

        public static JSONArray Parse(string json)
        {
            try { using (var doc = JsonDocument.Parse(json)) return doc.RootElement.ValueKind == JsonValueKind.Array ? From(doc.RootElement) : null; }
            catch (JsonException) { return null; } // as Boomlagoon: null for text that is not a JSON array
        }

        internal static JSONArray From(JsonElement e)
        {
            var a = new JSONArray();
            foreach (var v in e.EnumerateArray()) a.values.Add(JSONValue.From(v));
            return a;
        }

        internal void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (var v in values) JSONValue.Write(w, v);
            w.WriteEndArray();
        }

        public override string ToString() { return JSONValue.Text(Write); }
    }
}
