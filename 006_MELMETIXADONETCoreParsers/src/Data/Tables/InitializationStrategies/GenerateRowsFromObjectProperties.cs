/*
 * Fills the rows of a table whose columns already exist, passing each property value through the
 * resolver so nulls become DBNull and complex values become text.
 */
using System.Collections;
using System.Data;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;

namespace MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies
{
    /// <summary>
    /// One row per item, each column filled from the item's property of the same name.
    /// </summary>
    public class GenerateRowsFromObjectProperties
    {
        private readonly DefaultComplexTypeResolver _resolver;

        public GenerateRowsFromObjectProperties(DefaultComplexTypeResolver resolver)
        {
            _resolver = resolver;
        }

        public void Generate(DataTable table, IEnumerable items)
        {
            foreach (var item in items)
            {
                var row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                    row[column] = _resolver.ResolveValue(item.GetType().GetProperty(column.ColumnName).GetValue(item));
                table.Rows.Add(row);
            }
        }
    }
}
