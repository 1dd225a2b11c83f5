/*
 * Converts objects to and from JSON text with Newtonsoft.Json, using its default settings in both
 * directions.
 */
using Newtonsoft.Json;
using System;

namespace MELMETIX.ADONET.Shared.Helpers
{
    public class JsonHelper
    {
        public static string Serialize(object objectToSerialize)
        {
            var ser = new JsonSerializer();
            var sb = new System.IO.StringWriter();
            ser.Serialize(sb, objectToSerialize);
            return sb.ToString();
        }
        public static T Deserialize<T>(string toString)
        {
            // A null or empty string returns default(T), which is null for reference types,
            // instead of failing to parse.
            if (String.IsNullOrEmpty(toString)) return default(T);
            return JsonConvert.DeserializeObject<T>(toString);
        }
    }
}
