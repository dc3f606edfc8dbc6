// Replacement for the third-party XUPorter MiniJSON that src/ imports (namespace XUPorterJSON).
// Not the original library: only the two members src/ calls, handing on to System.Text.Json.
// Objects come back as Hashtable, arrays as ArrayList, numbers as double, as MiniJSON does.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace XUPorterJSON
{
    public class MiniJSON
    {
        /// <summary>IDictionary → object, IEnumerable → array, numbers and bools as JSON values, the rest as strings</summary>
        public static string jsonEncode(object json)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream))
                Write(w, json);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case int or long or short or byte or uint or ulong: w.WriteNumberValue(System.Convert.ToInt64(o)); break;
                case float or double or decimal: w.WriteNumberValue(System.Convert.ToDouble(o)); break;
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in d)
                    {
                        w.WritePropertyName(e.Key.ToString());
                        Write(w, e.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object e in list)
                        Write(w, e);
                    w.WriteEndArray();
                    break;
                default: w.WriteStringValue(o.ToString()); break;
            }
        }

        /// <summary>JSON → Hashtable / ArrayList / double / string / bool / null；格式错误返回 null</summary>
        internal static object Decode(string json)
        {
            try
            {
                // JsonDocument.Parse throws ArgumentNullException for a null string, and only
                // JsonException is caught, so null input throws in this stub; MiniJSON's own
                // jsonDecode returns null for it.
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Read(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var h = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                        h[p.Name] = Read(p.Value);
                    return h;
                case JsonValueKind.Array:
                    var a = new ArrayList();
                    foreach (JsonElement x in e.EnumerateArray())
                        a.Add(Read(x));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    public static class MiniJsonExtensions
    {
        /// <summary>解析 JSON 对象，不是对象时返回 null</summary>
        public static Hashtable hashtableFromJson(this string json)
        {
            return MiniJSON.Decode(json) as Hashtable;
        }
    }
}
