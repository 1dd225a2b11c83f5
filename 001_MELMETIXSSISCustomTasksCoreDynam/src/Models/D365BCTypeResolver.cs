/*
 * Maps a service data type name to the DotNetTypes entry used for its column. Any name it does not
 * list falls back to the string entry.
 */
using System;
using MELMETIX.ADONET.Core.Constants;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class D365BCTypeResolver
    {
        public static Type ConvertD365BCDataTypeToTableType(string type)
        {
            Type resultType;
            // The name is lowercased and trimmed first, so " Decimal " maps to DOUBLE. A null name
            // throws at this point.
            switch (type.ToLower().Trim())
            {
                case "integer":
                    resultType = DotNetTypes.INT;
                    break;
                case "option":
                case "code":
                case "text":
                case "dateformula":
                case "tablefilter":
                case "time":
                case "duration":
                case "guid":
                case "recordId":
                    resultType = DotNetTypes.STRING;
                    break;
                case "decimal":
                    resultType = DotNetTypes.DOUBLE;
                    break;
                case "datetime":
                case "date":
                    resultType = DotNetTypes.DATE_TIME;
                    break;
                case "biginteger":
                    resultType = DotNetTypes.LONG;
                    break;
                case "boolean":
                    resultType = DotNetTypes.BOOL;
                    break;

                // Unlisted names such as "blob" get STRING, so every non-null input yields a type.
                default: resultType = DotNetTypes.STRING; break;
            }
            return resultType;
        }
    }
}
