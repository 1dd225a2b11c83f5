/*
 * Thin JSON helpers over Newtonsoft.Json. Serialize returns null for a null object instead of JSON
 * text. Deserialize returns default(T), which is null for arrays, when given a null or empty
 * string.
 */
using Newtonsoft.Json;
using System.IO;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.ANTServer
{
    public class JsonHelper
    {
        public static string Serialize(object objectToSerialize)
        {
            if (objectToSerialize == null)
                return null;

            var serializer = new JsonSerializer();
            var stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, objectToSerialize);
            return stringWriter.ToString();
        }

        public static T Deserialize<T>(string toString)
        {
            if (string.IsNullOrEmpty(toString))
                return default;
            return JsonConvert.DeserializeObject<T>(toString);
        }
    }
}
