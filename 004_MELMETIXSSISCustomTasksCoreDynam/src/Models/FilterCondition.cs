/*
 * One WHERE comparison, either against a fixed value or against a variable named by its qualified
 * name. The two factories set the matching fields and isVariableCondition.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class FilterCondition
    {
        /// <summary>
        /// Construct an empty filter condition
        /// </summary>
        public FilterCondition(bool isVariableCondition)
        {
            this.isVariableCondition = isVariableCondition;
        }

        /// <summary>
        /// D365DataProvider copies ColumnValue verbatim into the WHERE text, so it must already be
        /// a valid literal, with quotes where needed.
        /// </summary>
        public static FilterCondition CreateConstFilterCondition(string columnName, string @operator, string columnValue)
        {
            return new FilterCondition(false)
            {
                ColumnName = columnName,
                Operator = @operator,

                ColumnValue = columnValue,
            };
        }

        /// <summary>
        /// Leaves ColumnValue null, so D365DataProvider drops this condition from the WHERE clause
        /// unless a value is set on it later.
        /// </summary>
        public static FilterCondition CreateVariableFilterCondition(string columnName, string @operator, string variableQualifiedValue)
        {
            return new FilterCondition(true)
            {
                ColumnName = columnName,
                Operator = @operator,

                VariableQualifiedName = variableQualifiedValue
            };
        }

        public string ColumnName { get; set; }
        
        public string Operator { get; set; }

        public bool isVariableCondition { get; set; }

        public string ColumnValue { get; set; }

        public string VariableQualifiedName { get; set; }
    }
}
