/*
 * Disposable provider that requests D365BC data for a parsed SelectClause and connection settings.
 * It post-processes that result against the same query and returns column and table listings as
 * strings.
 */
using System;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public interface ID365BCDataServiceProvider : IDisposable
    {
        D365BCResultData RequestData(SelectClause selectClause, D365BCConnectionDetails settings);
        void PostProcessRequestedData(D365BCResultData d365BCResultData, SelectClause requestQuery);
        string RequestColumnData(string tableName);
        string RequestTablesData(SelectClause selectClause);
    }
}
