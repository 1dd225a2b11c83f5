/*
 * Contract for a provider that answers parsed select queries, post-processes retrieved rows
 * against the full data set, and returns table or column data as strings.
 */
namespace MELMETIX.AX7.Core.Services
{
    using System.Collections.Generic;
    using MELMETIX.ADONET.Core.Models.SqlParser;
    using MELMETIX.AX7.Core.Readers;

    public interface IAx7DataServiceProvider
    {
        Ax7DataServiceResponse RequestData(SelectClause selectClause, AX7Settings settings);

        void PostProcessRequestedData(Ax7Data fullDataSet, List<object[]> retrievedDataSet, SelectClause requestQuery);

        string RequestColumnData(string tableName);

        string RequestTablesData(SelectClause selectClause);
    }
}
