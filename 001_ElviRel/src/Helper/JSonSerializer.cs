/*
 * Wraps Newtonsoft.Json for one type T, with the same settings in both directions: output is
 * indented, null members are left out on write and ignored on read, and dates use yyyy-MM-dd
 * HH:mm:ss, so text from Serialize reads back with DeSerialize.
 */
using Newtonsoft.Json;

namespace ElviRel.Helper
{
    public static class JSonSerializer<T>
    {
        public static string Serialize(T obj)
        {
            return JsonConvert.SerializeObject(obj,
                Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                });
        }

        public static T DeSerialize(string json)
        {
            return JsonConvert.DeserializeObject<T>(json,
                 new JsonSerializerSettings
                 {
                     NullValueHandling = NullValueHandling.Ignore,
                     DateFormatString = "yyyy-MM-dd HH:mm:ss"
                 });
        }
    }
}
