using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.AX7.GARDATIADataManagerService;

namespace MELMETIX.AX7.Core.Services
{
    /// <summary>
    /// Single-request mapper: the whole query, including its own order, offset and limit, goes to
    /// the service in one getData call.
    /// </summary>
    internal class Ax7DataServiceContractMapper : BaseAx7DataServiceContractMapper
    {
        public override GARDATIADataManagerSelectClauseDP GetSelectClause(SelectClause selectClause, AX7Settings settings)
        {
            if (selectClause == null)
            {
                return null;
            }

            var tdSelectClause = new GARDATIADataManagerSelectClauseDP();
            AddFromClause(selectClause, tdSelectClause);
            AddFieldsClause(selectClause, tdSelectClause);
            AddWhereClause(selectClause, tdSelectClause);
            AddSortClause(selectClause, tdSelectClause);
            AddLimitClause(selectClause, tdSelectClause);
            AddValidTimeStateQueryTypeParams(selectClause, tdSelectClause, settings);
            return tdSelectClause;
        }
    }
}
