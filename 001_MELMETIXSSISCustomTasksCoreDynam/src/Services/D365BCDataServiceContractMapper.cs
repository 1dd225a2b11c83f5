/*
 * Maps a SelectClause into one TableData request that uses the query's own limit and offset, with
 * numeric table and column ids, and keeps no state between calls.
 */
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Expressions;
using MELMETIX.ADONET.Core.Models.SqlParser.Fields;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    internal class D365BCDataServiceContractMapper : BaseD365BCDataServiceDataContractMapper
    {
        public override TableData GetSelectClause(SelectClause selectClause, D365BCConnectionDetails settings)
        {
            // A null clause yields a null request, which D365BCDataServiceProvider passes on to
            // TableData unchanged.
            if (selectClause == null)
                return null;           
                        
            var tdSelectClause = new TableData();
            AddFromClause(selectClause, tdSelectClause);
            AddFieldsClause(selectClause, tdSelectClause);
            AddWhereClause(selectClause, tdSelectClause);
            // Unlike the batch mapper, the whole requested range goes into one request with the
            // query's limit and offset.
            AddLimitClause(selectClause, tdSelectClause);
            return tdSelectClause;
        }
    }
}
