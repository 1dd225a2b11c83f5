/*
 * Copies the parts of a parsed SelectClause onto a TableData request that names tables and columns
 * by number, not by name. Subclasses implement GetSelectClause and call the protected helpers to
 * fill the table id, the column ids, the filter strings and the limit and offset. All instances
 * share one static processor that turns the clause into filters.
 */
using System.Linq;
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Expressions;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    internal abstract class BaseD365BCDataServiceDataContractMapper
    {
        /// <summary>
        /// Static and shared by every instance of every subclass.
        /// </summary>
        private static readonly IUniversalSqlProcessor<ServiceQuery> preprocessor = new ServiceUniversalSqlProcessor();

        public abstract TableData GetSelectClause(SelectClause selectClause, D365BCConnectionDetails settings);

        protected void AddLimitClause(SelectClause selectClause, TableData tdSelectClause)
        {
            // The query's limit and offset are copied unchanged, so selectClause.Limit must be
            // non-null.
            tdSelectClause.limit = selectClause.Limit.Limit;
            tdSelectClause.start = selectClause.Limit.Offset;
        }

        protected virtual void AddWhereClause(SelectClause selectClause, TableData tdSelectClause)
        {
            var query = preprocessor.Process(selectClause);
            // Null and empty filter strings are dropped. Process must return a query with non-null
            // Filters, because ToArray runs on the result.
            var filters = query?.Filters?
                .Where(p => !string.IsNullOrEmpty(p))
                .Select(ti => ti)
                .ToList();
            tdSelectClause.filters = filters.ToArray();
        }

        protected virtual void AddFieldsClause(SelectClause selectClause, TableData tdSelectClause)
        {
            // Each non-empty field name must be an integer string, so "17" becomes 17 and any
            // other text makes int.Parse throw FormatException. There is no "*" fallback: with no
            // named fields, columnids is an empty array.
            var columnids = selectClause?.Fields?.Where(p => !string.IsNullOrEmpty(p.Name))
                .Select(ti => int.Parse(ti.Name)).ToList();

            tdSelectClause.columnids = columnids.ToArray();
        }

        protected void AddFromClause(SelectClause selectClause, TableData tdSelectClause)
        {
            var tableName = selectClause?.From?.Tables?.FirstOrDefault()?.TableName;
            // The first FROM table name must parse as an integer, for example "18" gives tableID
            // 18. A missing name makes int.Parse throw ArgumentNullException.
            tdSelectClause.tableID = int.Parse(tableName);
        }
    }
}
