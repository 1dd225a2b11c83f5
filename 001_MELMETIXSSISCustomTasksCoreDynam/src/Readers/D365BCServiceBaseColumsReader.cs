/*
 * Builds a result table that describes columns. A subclass supplies D365BCColumn objects through
 * GetColumns. The LoadResult override then maps D365BCColumn's properties to table columns and
 * each object's property values to one row.
 */
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tables;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    abstract class D365BCServiceBaseColumsReader : D365BCServiceBaseReader
    {
        public D365BCServiceBaseColumsReader(DataTableRequest request, D365BCConnection connection) : base(request, connection)
        {

        }

        protected abstract List<D365BCColumn> GetColumns();

        protected override DataTableResult LoadResult()
        {
            List<D365BCColumn> columns = GetColumns();
            DataTableCreator dataTableCreator = D365BCDataTableCreator.CreateFromQueryLightForD365BCData();
            DataTableInitializationStrategy initStrategy;

            // With null or no columns, one blank D365BCColumn is passed with a null row generator.
            // The table still gets its column set from the properties, but it holds zero rows.
            if (columns == null || !columns.Any())
            {
                columns = new List<D365BCColumn> { new D365BCColumn() };
                initStrategy = new DataTableInitializationStrategy(new GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver.Instance), null);
            }
            else
            {
                initStrategy = new DataTableInitializationStrategy(new GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver.Instance),
                    new GenerateRowsFromObjectProperties(DefaultComplexTypeResolver.Instance));
            }

            // Each D365BCColumn becomes one row, so three columns from GetColumns give a three-row
            // table.
            dataTableCreator.Load(new GetColumnsGetRowsConverter(columns, initStrategy));
            return dataTableCreator.ToDataTableResult();
        }
    }
}
