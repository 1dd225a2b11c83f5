/*
 * Describes a read from one table: its name, the columns to fetch and the filters to apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class D365BCQuery
    {
        public string TableName { get; set; }
        public List<TableColumn> Columns { get; set; }
        public List<FilterCondition> WhereConditions { get; set; }

        /// <summary>
        /// Finds the first column whose name matches, ignoring case. Returns null for a blank name,
        /// no match, or no column list.
        /// </summary>
        public TableColumn TryGetColumn(string columnName)
        {
            if (columnName.IsNullOrEmptyOrWhitespace())
            {
                return null;
            }

            return this.Columns?.FirstOrDefault(c => c != null && c.Name.Equals(columnName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
