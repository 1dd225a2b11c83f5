/*
 * Describes one unpaged select for D365DataProvider: a table, its columns, filters joined with
 * AND, and optional valid-time-state options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Extensions;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class D365Query
    {
        public string TableName { get; set; }
        public List<TableColumn> Columns { get; set; }
        public List<FilterCondition> WhereConditions { get; set; }
        public ValidTimeState ValidTimeState { get; set; }

        public TableColumn TryGetColumn(string columnName)
        {
            // Case-insensitive lookup that returns null for a blank name, a null column list, or
            // no match.
            return columnName.IsNullOrEmptyOrWhitespace() ? null : Columns?.FirstOrDefault(c => c != null && c.Name.Equals(columnName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
