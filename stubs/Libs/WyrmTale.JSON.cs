// Stand-in for WyrmTale's JSON class (the outside library is not here; see README).
// It hands the parsing on to Newtonsoft.Json. As in WyrmTale, a missing field reads as "", 0 or an
// empty array rather than throwing.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WyrmTale
{
    public class JSON
    {
        private JObject fields;

        public JSON()
        {
            fields = new JObject();
        }

        private JSON(JObject fields)
        {
            this.fields = fields;
        }

        public string serialized
        {
            get { return fields.ToString(Formatting.None); }
            set { fields = JObject.Parse(value); }
        }

        // Object elements come back as JSON when T is JSON; other elements are converted to T.
        public T[] ToArray<T>(string field)
        {
            if (!(fields[field] is JArray array))
            {
                return new T[0];
            }
            List<T> result = new List<T>();
            foreach (JToken item in array)
            {
                if (typeof(T) == typeof(JSON))
                {
                    result.Add((T)(object)new JSON((JObject)item));
                }
                else
                {
                    result.Add(item.ToObject<T>());
                }
            }
            return result.ToArray();
        }

        public string ToString(string field)
        {
            JToken token = fields[field];
            if (token == null || token.Type == JTokenType.Null)
            {
                return "";
            }
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }

        public int ToInt(string field)
        {
            JToken token = fields[field];
            if (token == null || token.Type == JTokenType.Null)
            {
                return 0;
            }
            return (int)token;
        }
    }
}
