using System;
using System.Globalization;
using MELMETIX.ADONET.Shared.Helpers;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmptyOrWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Reads JSON text into T (DataContract member names are honoured); null or empty text
        /// gives default(T).
        /// </summary>
        public static T FromJson<T>(this string json)
        {
            return JsonHelper.Deserialize<T>(json);
        }

        /// <summary>
        /// Converts the service's text to the column type with invariant culture, e.g. "1500.5" to
        /// a double and "2024-01-15" to a DateTime. Text columns keep the text as it is; null or
        /// empty text gives the type's default value (0, false, DateTime.MinValue).
        /// </summary>
        public static object To(this string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }

            if (string.IsNullOrEmpty(value))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
