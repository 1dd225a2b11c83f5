/*
 * One filter on a column: an operator with either a constant value or a variable's qualified name,
 * told apart by IsVariableCondition. The two factories set the matching field and leave the other
 * null. FilterMapper stores the condition as text.
 */
using System;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class FilterCondition : ICloneable
    {
        public string ColumnName { get; set; }
        public string Operator { get; set; }
        public bool IsVariableCondition { get; set; }
        public string ColumnValue { get; set; }
        public string VariableQualifiedName { get; set; }

        public FilterCondition(bool isVariableCondition)
        {
            this.IsVariableCondition = isVariableCondition;
        }

        /// <summary>
        /// Builds a constant condition; VariableQualifiedName stays null.
        /// </summary>
        public static FilterCondition CreateConstFilterCondition(string columnName, string @operator, string columnValue)
        {
            return new FilterCondition(false)
            {
                ColumnName = columnName,
                Operator = @operator,
                ColumnValue = columnValue
            };
        }

        /// <summary>
        /// Builds a variable condition; ColumnValue stays null.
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

        /// <summary>
        /// Copies all five values into a new instance, so the clone can change without affecting
        /// the source.
        /// </summary>
        public object Clone()
        {
            return new FilterCondition(this.IsVariableCondition)
            {
                ColumnName = this.ColumnName,
                Operator = this.Operator,
                IsVariableCondition = this.IsVariableCondition,
                ColumnValue = this.ColumnValue,
                VariableQualifiedName = this.VariableQualifiedName
            };
        }
    }
}
