using System;
using System.Data;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables;

namespace MELMETIX.AX7.Core.Readers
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

        public static IDataReader GetReader(DataTableRequest request, AX7Command command)
        {
            var table = request.Query.From.Tables.FirstOrDefault();
            if (string.Equals(table?.DatabaseName, SystemDatabaseName, StringComparison.OrdinalIgnoreCase))
            {
                if (string.Equals(table.TableName, TablesTableName, StringComparison.OrdinalIgnoreCase))
                {
                    return new Ax7SystemTablesOnlineReader(request, command);
                }

                if (string.Equals(table.TableName, ColumnsTableName, StringComparison.OrdinalIgnoreCase))
                {
                    return new Ax7SystemColumnsReader(request, command);
                }
            }

            return new AX7Reader(request, command);
        }
    }
}
