/*
 * Builds a result table that lists tables. A subclass supplies D365BCTableInfo objects through
 * GetTables. The LoadResult override maps each object's properties to columns and its property
 * values to one row.
 */
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tables;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    abstract class D365BCServiceBaseTablesReader : D365BCServiceBaseReader
    {
        public D365BCServiceBaseTablesReader(DataTableRequest request, D365BCConnection connection) : base(request, connection)
        {

        }

        protected abstract List<D365BCTableInfo> GetTables();

        protected override DataTableResult LoadResult()
        {
            List<D365BCTableInfo> tabInfo = GetTables();
            DataTableCreator dataTableCreator = D365BCDataTableCreator.CreateFromQueryLightForD365BCData();
            DataTableInitializationStrategy initStrategy;

            // Null or empty input is replaced by one blank D365BCTableInfo and no row generator.
            // The table keeps the column layout taken from the type's properties but has zero
            // rows, not one blank row.
            if (tabInfo == null || !tabInfo.Any())
            {
                tabInfo = new List<D365BCTableInfo> { new D365BCTableInfo() };
                initStrategy = new DataTableInitializationStrategy(new GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver.Instance), null);
            }
            else
            {
                initStrategy = new DataTableInitializationStrategy(new GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver.Instance),
                    new GenerateRowsFromObjectProperties(DefaultComplexTypeResolver.Instance));
            }

            // Five table infos, for example, yield a five-row table, while the empty case above
            // yields zero rows.
            dataTableCreator.Load(new GetColumnsGetRowsConverter(tabInfo, initStrategy));
            return dataTableCreator.ToDataTableResult();
        }
    }
}
