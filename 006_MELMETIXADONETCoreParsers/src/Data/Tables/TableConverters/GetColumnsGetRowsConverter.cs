/*
 * Builds the table in three steps: it adds the columns from the strategy, removes the columns that
 * were not requested, and then adds rows. Rows are therefore only filled for the columns that were
 * kept.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies;

namespace MELMETIX.ADONET.Core.Data.Tables.TableConverters
{
    /// <summary>
    /// Builds a table from a list of objects: columns and rows as the strategy generates them,
    /// keeping only the requested columns.
    /// </summary>
    public class GetColumnsGetRowsConverter : IDataTableConverter
    {
        private readonly IEnumerable _items;
        private readonly DataTableInitializationStrategy _strategy;

        public GetColumnsGetRowsConverter(IEnumerable items, DataTableInitializationStrategy strategy)
        {
            _items = items;
            _strategy = strategy;
        }

        public DataTable GetDataTable(List<string> requestableFieldNames)
        {
            var table = new DataTable();
            _strategy.ColumnsStrategy.Generate(table, _items);

            if (requestableFieldNames != null)
            {
                // ToList copies the columns first, because the loop removes from the collection it
                // walks. Names are matched in lower case, so "Name" is kept when "name" is
                // requested; requested names with no column are ignored.
                foreach (var column in table.Columns.Cast<DataColumn>().ToList())
                {
                    if (!requestableFieldNames.Contains(column.ColumnName.ToLower()))
                        table.Columns.Remove(column);
                }
            }

            _strategy.RowsStrategy?.Generate(table, _items);
            return table;
        }
    }
}
