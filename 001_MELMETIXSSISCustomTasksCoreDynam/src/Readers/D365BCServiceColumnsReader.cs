/*
 * Reads the column list of one table. The constructor takes the table name from a WHERE TABLE_NAME
 * = value condition in the query. GetColumns asks a newly created provider for that table's column
 * data and converts it into D365BCColumn objects for the base class to tabulate.
 */
using System;
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Utilities;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    class D365BCServiceColumnsReader : D365BCServiceBaseColumsReader
    {
        private readonly string TableName;
        protected readonly ID365BCDataServiceProvider DataProvider;

        public D365BCServiceColumnsReader(DataTableRequest request, D365BCConnection connection) : base(request, connection)
        {
            // Set before GetTableName runs, because that method logs through Logger when no name
            // is found.
            Logger = new D365BCLogger<D365BCServiceColumnsReader>();

            TableName = GetTableName(request.Query);

            DataProvider = D365BCDataServiceProviderFactory.Create(Settings);
        }

        private string GetTableName(ADONET.Core.Models.SqlParser.SelectClause select)
        {
            // Only an equality test whose left side is exactly TABLE_NAME, compared
            // case-sensitively, is accepted. A missing WHERE, another operator or a blank
            // right-hand value falls through to the exception.
            if (select.Where?.Criteria is ADONET.Core.Models.SqlParser.Criterias.SimpleCriteria criteria
                && criteria.Operator == ADONET.Core.Models.SqlParser.Criterias.CriteriaOperator.Equal
                && criteria.LeftClause == "TABLE_NAME")
            {
                if (!string.IsNullOrWhiteSpace(criteria.RightClause?.ToString()))
                {
                    // clear criteria if condition has valid definition.
                    // by d365bc requirements no where should be specifiyed in columns request
                    select.Where.Criteria = null;  
                    // The criteria object is still held in the local variable, so its value can be
                    // read after the query's WHERE is reset. The request's query keeps no
                    // condition afterwards.
                    return criteria.RightClause.ToString();
                }
            }

            Logger.Error("Cannot select columns without table specified in WHERE clause");
            throw new Exception("Cannot select columns without table specified!");
        }

        internal List<D365BCColumn> GetColumnsInternal() => GetColumns();

        protected override List<D365BCColumn> GetColumns()
        {
            // A new provider is created and disposed on each call.
            using (var provider = D365BCDataServiceProviderFactory.Create(Settings))
            {
                return D365BCDataServiceProviderFactory.GetColumnsInfos(provider.RequestColumnData(TableName));
            }
        }
    }
}
