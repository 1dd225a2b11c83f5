/*
 * Converts a FilterCondition to and from one line of text whose five fields are joined by a pipe
 * padded with two spaces on each side. Serialize always writes all five fields. Deserialize also
 * accepts three or four fields, which it reads as a constant condition. It returns null for text
 * that does not split into at least three fields.
 */
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping
{
    public class FilterMapper : BaseMapper, IMapper<FilterCondition>
    {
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

            bool isVariableFilter = false;
            string variableQuilifiedName = null;

            // Fields four and five are read only in the five-field form. A flag that does not
            // parse as a bool leaves the condition constant, and any fields past the fifth are
            // ignored.
            if (parts.Length >= 5)
            {
                bool.TryParse(parts[3], out isVariableFilter);
                variableQuilifiedName = parts[4];
            }

            return new FilterCondition(isVariableFilter)
            {
                ColumnName = parts[0],
                Operator = parts[1],
                ColumnValue = parts[2],
                VariableQualifiedName = variableQuilifiedName
            };
        }

        public string Serialize(FilterCondition value)
        {
            if (value == null)
            {
                return null;
            }

            // Nulls print as empty text and the flag prints as "True" or "False". For example, "No
            // |  =  |  10  |  False  |  " reads back with an empty, not null, variable name.
            return $"{value.ColumnName}" +
                $"{_filterFieldSeparator}" +
                $"{value.Operator}" +
                $"{_filterFieldSeparator}" +
                $"{value.ColumnValue}" +
                $"{_filterFieldSeparator}" +
                $"{value.IsVariableCondition}" +
                $"{_filterFieldSeparator}" +
                $"{value.VariableQualifiedName}";
        }

        string _filterFieldSeparator = "  |  ";
    }
}
