// Stand-in for SimpleJSON's JSON and JSONNode (a stand-in, not the library), over System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// The member with that name, or null when this is not an object or has no such member.
        /// </summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonElement member;
                if (JsonValueKind.Object == element.ValueKind && element.TryGetProperty(key, out member))
                {
                    return new JSONNode(member);
                }
                return null;
            }
        }

        /// <summary>
        /// A string's text; a number, true/false or null as written; an object or array as JSON text.
        /// </summary>
        public string Value
        {
            get
            {
                if (JsonValueKind.String == element.ValueKind)
                {
                    return element.GetString();
                }
                return element.GetRawText();
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return (object)node == null ? null : node.Value;
        }

        public override string ToString()
        {
            return element.GetRawText();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
