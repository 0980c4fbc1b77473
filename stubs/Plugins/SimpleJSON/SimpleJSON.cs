// Stands in for SimpleJSON (JSON.Parse, JSONNode, JSONClass): a small replacement handing on to System.Text.Json.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }
    }

    public class JSONNode
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal readonly JsonNode node;

        internal JSONNode(JsonNode node) { this.node = node; }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonNode value = null;
                JsonObject o = node as JsonObject;
                if (o != null) o.TryGetPropertyValue(aKey, out value);
                return new JSONNode(value);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                JsonArray a = node as JsonArray;
                return new JSONNode(a != null && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null);
            }
        }

        public int Count
        {
            get
            {
                if (node is JsonArray) return ((JsonArray)node).Count;
                if (node is JsonObject) return ((JsonObject)node).Count;
                return 0;
            }
        }

        /// <summary>The text of a value (numbers and booleans as written); null when the key is missing.</summary>
        public string Value
        {
            get
            {
                if (node == null) return null;
                if (node is JsonValue) return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
                return string.Empty;
            }
        }

        public float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
        }

        public override string ToString() { return node == null ? string.Empty : node.ToJsonString(options); }

        public static implicit operator string(JSONNode d) { return object.ReferenceEquals(d, null) ? null : d.Value; }
    }

    public class JSONClass : JSONNode
    {
        public JSONClass() : base(new JsonObject()) { }

        public void Add(string aKey, string aItem) { ((JsonObject)node)[aKey] = aItem; }
    }
}
