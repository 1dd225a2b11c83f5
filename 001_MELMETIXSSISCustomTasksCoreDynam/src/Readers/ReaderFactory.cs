using System;
using System.Data;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core
{
    /// <summary>
    /// Picks the reader for a parsed SELECT: SYS.TABLES lists the tables, SYS.COLUMNS the columns
    /// of the table its WHERE names, and any other table is read as data.
    /// </summary>
    internal static class ReaderFactory
    {
        private const string SystemDatabaseName = "SYS";
        private const string TablesTableName = "TABLES";
        private const string ColumnsTableName = "COLUMNS";

        public static IDataReader GetReader(DataTableRequest request, D365BCCommand command)
        {
            var table = request.Query.From.Tables.FirstOrDefault();
            if (string.Equals(table?.DatabaseName, SystemDatabaseName, StringComparison.OrdinalIgnoreCase))
            {
                if (string.Equals(table.TableName, TablesTableName, StringComparison.OrdinalIgnoreCase))
                {
                    return new D365BCServiceTableReader(request, command.Connection);
                }

                if (string.Equals(table.TableName, ColumnsTableName, StringComparison.OrdinalIgnoreCase))
                {
                    return new D365BCServiceColumnsReader(request, command.Connection);
                }
            }

            return new D365BCServiceDataReader(request, command.Connection);
        }
    }
}
