/*
 * Converts a FilterCondition to and from one line of text with fields joined by "  |  ". Serialize
 * always writes five fields: column, operator, value, variable flag and variable name. Deserialize
 * accepts three or more, so a three-field string gives a non-variable condition with no variable
 * name.
 */
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping
{
    public class FilterMapper : BaseMapper, IMapper<FilterCondition>
    {
        /// <summary>
        /// This differs from QueryMapper's "  &amp;&amp;  ", so whole conditions can be joined
        /// inside a query string. Any field text containing "  |  " shifts every later field.
        /// </summary>
        private string _filterFieldSeparator = "  |  ";
        public FilterCondition Deserialize(string value)
        {
            if (value.IsNullOrEmptyOrWhitespace())
            {
                return null;
            }

            var parts = value.Split(new[] { _filterFieldSeparator }, System.StringSplitOptions.None);
            if (parts.Length < 3)
            {
                return null;
            }

            var isVariableCondition = false;
            string variableQualifiedName = null;
            // A four-field string ignores parts[3]. A flag that does not parse becomes false.
            // bool.TryParse reads the "True"/"False" text that Serialize writes.
            if (parts.Length >= 5)
            {
                bool.TryParse(parts[3], out isVariableCondition);
                variableQualifiedName = parts[4];
            }

            return new FilterCondition(isVariableCondition)
            {
                ColumnName = parts[0],
                Operator = parts[1],
                ColumnValue = parts[2],
                VariableQualifiedName = variableQualifiedName
            };
        }

        /// <summary>
        /// A null VariableQualifiedName is written as empty text, so after a round trip it comes
        /// back as "" rather than null.
        /// </summary>
        public string Serialize(FilterCondition value)
        {
            if (value == null)
            {
                return null;
            }

            return $"{value.ColumnName}" +
                   $"{_filterFieldSeparator}" +
                   $"{value.Operator}" +
                   $"{_filterFieldSeparator}" +
                   $"{value.ColumnValue}" +
                   $"{_filterFieldSeparator}" +
                   $"{value.isVariableCondition}" +
                   $"{_filterFieldSeparator}" +
                   $"{value.VariableQualifiedName}";
        }
    }
}
