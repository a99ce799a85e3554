// Stand-in for the SimpleJSON plug-in: a JSON tree (JSONNode, JSONClass, JSONArray, JSONData) read with
// System.Text.Json and written as JSON text. Numbers, booleans and strings keep their JSON kind when saved.
// Reading a missing key gives an empty node ("" / 0 / false) that compares equal to null; assigning a
// value to it creates the key in its parent.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
                return JSONNode.From(doc.RootElement);
        }
    }

    public abstract class JSONNode
    {
        internal enum Kind { String, Number, Bool }

        /// <summary>
        /// Reading a key or index of a node that has none gives an empty node here, which equals
        /// null and drops assignments; SimpleJSON's base node gives a real null instead.
        /// </summary>
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(null, null); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(null, null); } set { } }
        public virtual string Value { get { return ""; } set { Assign(value, Kind.String); } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<string> Keys { get { yield break; } }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) { }

        internal virtual void Assign(string text, Kind kind) { }

        public int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
            set { Assign(value.ToString(CultureInfo.InvariantCulture), Kind.Number); }
        }

        public float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
            set { Assign(value.ToString("R", CultureInfo.InvariantCulture), Kind.Number); }
        }

        public bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
            set { Assign(value ? "true" : "false", Kind.Bool); }
        }

        public static implicit operator string(JSONNode node) { return (object)node == null ? null : node.Value; }
        public static implicit operator JSONNode(string text) { return new JSONData(text); }

        // A missing node counts as null, as callers test `node != null`.
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal abstract void Write(Utf8JsonWriter w);

        public override string ToString()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) Write(w);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Writes JSON text, and LoadFromFile reads JSON text back, whereas SimpleJSON's SaveToFile
        /// and LoadFromFile use its own binary format, so files written by either side cannot be
        /// read by the other.
        /// </summary>
        public void SaveToFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, ToString());
        }

        public static JSONNode LoadFromFile(string path)
        {
            return JSON.Parse(File.ReadAllText(path));
        }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass c = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
                    return c;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.Number: return new JSONData(e.GetRawText(), Kind.Number);
                case JsonValueKind.True: return new JSONData("true", Kind.Bool);
                case JsonValueKind.False: return new JSONData("false", Kind.Bool);
                case JsonValueKind.Null: return new JSONData("", Kind.String);
                default: return new JSONData(e.GetString(), Kind.String);
            }
        }
    }

    public class JSONData : JSONNode
    {
        string mValue;
        Kind mKind;

        public JSONData(string value) : this(value, Kind.String) { }
        internal JSONData(string value, Kind kind) { mValue = value ?? ""; mKind = kind; }

        public override string Value { get { return mValue; } set { Assign(value, Kind.String); } }

        internal override void Assign(string text, Kind kind) { mValue = text ?? ""; mKind = kind; }

        internal override void Write(Utf8JsonWriter w)
        {
            if (mKind == Kind.Number) w.WriteRawValue(mValue);
            else if (mKind == Kind.Bool) w.WriteBooleanValue(mValue == "true");
            else w.WriteStringValue(mValue);
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> mItems = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return mItems.TryGetValue(key, out n) ? n : new JSONLazyCreator(this, key); }
            set { mItems[key] = value; }
        }
        public override int Count { get { return mItems.Count; } }
        public override IEnumerable<string> Keys { get { return new List<string>(mItems.Keys); } }
        public override IEnumerable<JSONNode> Childs { get { return new List<JSONNode>(mItems.Values); } }
        public override void Add(string key, JSONNode item) { mItems[key] = item; }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> p in mItems)
            {
                w.WritePropertyName(p.Key);
                p.Value.Write(w);
            }
            w.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> mItems = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < mItems.Count ? mItems[index] : new JSONLazyCreator(null, null); }
            // An index past the end throws from the list here, whereas SimpleJSON appends the
            // value when the index is out of range.
            set { mItems[index] = value; }
        }
        public override int Count { get { return mItems.Count; } }
        public override IEnumerable<JSONNode> Childs { get { return new List<JSONNode>(mItems); } }
        public override void Add(JSONNode item) { mItems.Add(item); }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (JSONNode n in mItems) n.Write(w);
            w.WriteEndArray();
        }
    }

    /// <summary>A missing key: empty when read; a value assigned to it is stored under the key in its
    /// parent. It is a JSONArray so that `(JSONArray)node["missing"]` casts, and it equals null.</summary>
    class JSONLazyCreator : JSONArray
    {
        readonly JSONNode mParent;
        readonly string mKey;

        public JSONLazyCreator(JSONNode parent, string key) { mParent = parent; mKey = key; }

        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(this, key); }
            set { JSONClass c = new JSONClass(); c[key] = value; Set(c); }
        }

        internal override void Assign(string text, Kind kind) { Set(new JSONData(text, kind)); }

        /// <summary>
        /// Add and an index assignment on a missing key are not passed to the parent here: Add
        /// stays in this node's own list, and an index assignment throws on its empty list.
        /// SimpleJSON instead stores a new array under the key.
        /// </summary>
        void Set(JSONNode node)
        {
            if ((object)mParent != null) mParent[mKey] = node;
        }

        internal override void Write(Utf8JsonWriter w) { w.WriteNullValue(); }
    }
}
