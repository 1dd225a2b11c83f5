using System.Collections.Generic;
using System.Data;
using MELMETIX.ADONET.Core.Models;

namespace MELMETIX.ADONET.Core.Data.Tables.TableConverters
{
    /// <summary>
    /// Describes columns as a table: one row per metadata entry holding the column name, the full
    /// name of its .NET type (loadable with Type.GetType) and its string length, in that order.
    /// </summary>
    public class MetadataConverter : IDataTableConverter
    {
        private readonly ColumnMetadata[] _metadata;

        public MetadataConverter(ColumnMetadata[] metadata)
        {
            _metadata = metadata;
        }

        /// <summary>
        /// The requested names refer to the described columns, not to this table's own columns, so
        /// they select nothing here.
        /// </summary>
        public DataTable GetDataTable(List<string> requestableFieldNames)
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Type", typeof(string));
            table.Columns.Add("StringLength", typeof(int));

            foreach (var item in _metadata)
                table.Rows.Add(item.Name, item.Type.FullName, item.StringLength);

            return table;
        }
    }
}
