/*
 * Copies the parts of a parsed SelectClause onto a Data request object: the source table, the
 * column names, the filter strings and the limit and offset. Subclasses implement GetSelectClause
 * and each protected helper fills one field of the Data instance it is given. All instances share
 * one static processor that turns the whole clause into filter strings.
 */
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Expressions;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    internal abstract class BaseD365BCDataServiceContractMapper
    {
        /// <summary>
        /// Static, so every mapper instance and every call goes through the same processor
        /// instance.
        /// </summary>
        private static readonly IUniversalSqlProcessor<ServiceQuery> preprocessor = new ServiceUniversalSqlProcessor();

        public abstract Data GetSelectClause(SelectClause selectClause, D365BCConnectionDetails settings);

        protected void AddLimitClause(SelectClause selectClause, Data tdSelectClause)
        {
            // Limit and offset are copied unchanged, so selectClause and its Limit must be
            // non-null here.
            tdSelectClause.limit = selectClause.Limit.Limit;
            tdSelectClause.start = selectClause.Limit.Offset;
        }

        protected virtual void AddWhereClause(SelectClause selectClause, Data tdSelectClause)
        {
            // The processor works on the whole clause, not just its WHERE part, and its Filters
            // become the request's filters.
            var query = preprocessor.Process(selectClause);
            // Null and empty filter strings are dropped. The query and its Filters must be
            // non-null, because ToArray below runs on the result.
            var filters = query?.Filters?
                .Where(p => !string.IsNullOrEmpty(p))
                .Select(ti => ti)
                .ToList();
            tdSelectClause.filters = filters.ToArray();
        }

        protected virtual void AddFieldsClause(SelectClause selectClause, Data tdSelectClause)
        {
            // Fields whose names are null or empty are skipped, and only the names are sent.
            var columnsNames = selectClause?.Fields?.Where(p => !string.IsNullOrEmpty(p.Name))
                .Select(ti => ti.Name).ToList();

            // If no named field is left, a single "*" column is sent. For example, fields named ""
            // and null give columns {"*"}.
            var columns = columnsNames.Count != 0 ? columnsNames : new List<string> {"*"};
            tdSelectClause.columns = columns.ToArray();
        }

        protected void AddFromClause(SelectClause selectClause, Data tdSelectClause)
        {
            // Only the first FROM table is used. A null anywhere in the chain leaves tableName
            // null instead of throwing.
            var fromTableName = selectClause?.From?.Tables?.FirstOrDefault()?.TableName;
            tdSelectClause.tableName = fromTableName;
        }
    }
}
