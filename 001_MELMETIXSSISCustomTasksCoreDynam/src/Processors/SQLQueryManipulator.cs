using System;
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors
{
    public class SQLQueryManipulator
    {
        /// <summary>
        /// The service addresses fields by id, so each requested column and each filter column is
        /// replaced by the id of the table column of that name (brackets and case ignored), e.g.
        /// "[No.]" becomes "1". New lists of copies are returned, so the caller's columns and
        /// filters keep their names. A filter without a column name is kept as it is; a name the
        /// table lacks throws.
        /// </summary>
        public static void ReplaceFieldNamesToStringFromIntFromD365BCColumn(List<TableColumn> d365BCColumns, ref List<TableColumn> requestColumns, ref List<FilterCondition> filterConditions)
        {
            requestColumns = requestColumns?
                .Select(c => new TableColumn(GetFieldId(d365BCColumns, c.Name), c.Type, c.StringLength, c.Id))
                .ToList();

            filterConditions = filterConditions?
                .Select(f =>
                {
                    var filter = (FilterCondition)f.Clone();
                    if (!SQLQueryProcessor.TrimBrackets(f.ColumnName).IsNullOrEmptyOrWhitespace())
                    {
                        filter.ColumnName = GetFieldId(d365BCColumns, f.ColumnName);
                    }
                    return filter;
                })
                .ToList();
        }

        private static string GetFieldId(List<TableColumn> d365BCColumns, string columnName)
        {
            var name = SQLQueryProcessor.TrimBrackets(columnName)?.Trim();
            var column = d365BCColumns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.InvariantCultureIgnoreCase));
            if (column == null)
            {
                throw new Exception($"Column '{name}' does not exist in the table!");
            }

            return column.Id.ToString();
        }
    }
}
