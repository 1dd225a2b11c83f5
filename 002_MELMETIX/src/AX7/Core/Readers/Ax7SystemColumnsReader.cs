/*
 * Answers a query for the columns of one AX table. The constructor pulls the table name from a
 * WHERE TABLE_NAME = value criterion and picks a data service provider from the command settings.
 * LoadResult then fetches the columns from that provider, parses the response and shapes it into a
 * result table. Logger must be set before GetTableName runs, because a missing table name is
 * logged before the throw.
 */
using System;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.AX7.Core.Services;
using MELMETIX.AX7.Core.Utilities;

namespace MELMETIX.AX7.Core.Readers
{
    internal class Ax7SystemColumnsReader : DataTableReader<AX7Connection>
    {
        private string _tableName;
        private const string TableNameField = "TABLE_NAME";
        private IAx7DataServiceProvider _dataProvider = null;

        public Ax7SystemColumnsReader(DataTableRequest request,
            AX7Command command) : base(request, command.Connection)
        {
            Logger = new AX7Logger<Ax7SystemColumnsReader>();
            _tableName = GetTableName(request.Query);
            _dataProvider = Ax7DataServiceProviderFactory.Create(command.CommandSettings);
        }

        private string GetTableName(SelectClause select)
        {
            // Only a single equality criterion on TABLE_NAME qualifies; an AND with other
            // conditions, another operator or another column falls through to the exception.
            if (select.Where?.Criteria is SimpleCriteria selectColumnMetadataWhereClause &&
                selectColumnMetadataWhereClause.Operator == CriteriaOperator.Equal &&
                selectColumnMetadataWhereClause.LeftClause == TableNameField)
            {
                if (!string.IsNullOrWhiteSpace(selectColumnMetadataWhereClause.RightClause?.ToString()))
                {
                    // Clears the criterion on the query object itself, so later users of that
                    // query see no WHERE condition.
                    select.Where.Criteria = null;
                    return selectColumnMetadataWhereClause.RightClause.ToString();
                }
            }

            Logger.Error("Cannot select columns without table specified in WHERE clause");
            throw new Exception("Cannot select columns without table specified!");
        }

        protected override DataTableResult LoadResult()
        {
            ColumnMetadata[] receivedMetadata;
            System.Collections.Generic.List<object[]> receivedData;
            // The provider returns the service's raw string, and the parser splits it into column
            // metadata and row data.
            Ax7DataServiceResultParser.Parse(_dataProvider.RequestColumnData(_tableName), out receivedMetadata,
                out receivedData);

            // The output table takes its shape from the query and is filled through a
            // MetadataConverter built over the received metadata.
            var convertedTable = DataTableCreator.CreateFromQueryLightForAX(Request.Query, receivedMetadata);
            convertedTable.Load(new MetadataConverter(receivedMetadata));
            return convertedTable.ToDataTableResult();
        }
    }
}
