/*
 * Serves as the base for readers that return a list of AX tables as a data table. A subclass
 * supplies the list through GetTables, and LoadResult builds the columns and rows from
 * AxTableInfo's properties using the shared table converters. An empty or null list still produces
 * the columns, but no rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using MELMETIX.ADONET.Core;
using MELMETIX.ADONET.Core.Data;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;
using MELMETIX.ADONET.Core.Models.SqlParser;

namespace MELMETIX.AX7.Core.Readers
{
    internal abstract class BaseAx7SystemTablesReader : DataTableReader<AX7Connection>
    {
        /// <summary>
        /// May return null or an empty list; both lead to a table with columns only.
        /// </summary>
        protected abstract List<AxTableInfo> GetTables();

        /// <summary>
        /// Kept so subclasses can reach the command's settings.
        /// </summary>
        protected AX7Command Command { get; set; }

        public BaseAx7SystemTablesReader(DataTableRequest request, AX7Command command)
            : base(request, command.Connection)
        {
            Command = command;
        }

        protected override DataTableResult LoadResult()
        {
            var tableInfos = GetTables();

            ADONET.Core.Data.Tables.DataTableCreator table = ADONET.Core.Data.Tables.DataTableCreator.CreateFromQueryLight(Request.Query);

            DataTableInitializationStrategy tableInitializationStrategy;
            if (tableInfos == null || !tableInfos.Any())
            {
                // A single blank AxTableInfo serves only to give the column generator an object to
                // read properties from. No row generator is supplied, so the column layout matches
                // the non-empty case.
                tableInfos = new List<AxTableInfo> { new AxTableInfo() };
                tableInitializationStrategy = new DataTableInitializationStrategy(
                    new GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver.Instance),
                    null);
            }
            else
            {
                tableInitializationStrategy = new DataTableInitializationStrategy(
                    new GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver.Instance),
                    new GenerateRowsFromObjectProperties(DefaultComplexTypeResolver.Instance));
            }

            // The converter applies the chosen strategy to the list to produce columns and, when a
            // row generator is present, one row per table.
            table.Load(new GetColumnsGetRowsConverter(tableInfos, tableInitializationStrategy));

            return table.ToDataTableResult();
        }
    }
}
