/*
 * Builds a DataTable from AX column metadata plus rows of values given by position. A first pass
 * creates the columns, renaming repeated names by appending their occurrence count. A second pass
 * copies each row's values into the column found by name for that position, caching the
 * position-to-column mapping across rows. The renaming is written back into the metadata objects
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.ADONET.Core.Models;

namespace MELMETIX.AX7.Core.Readers
{
    public class MetadataDataConverter : IDataTableConverter
    {
        /// <summary>
        /// GetDataTable rewrites Name on these objects, so any other holder of the same
        /// ColumnMetadata instances sees the renamed names afterwards.
        /// </summary>
        private ColumnMetadata[] _metadata;
        private List<object[]> _data;

        public MetadataDataConverter(ColumnMetadata[] metadata, List<object[]> data)
        {
            _metadata = metadata;
            _data = data;
        }

        /// <summary>
        /// requestableFieldNames is not consulted; every metadata column is included.
        /// </summary>
        public DataTable GetDataTable(List<string> requestableFieldNames)
        {
            var table = new DataTable();
            var availableColumnNames = new List<string>();
            // The counter ignores case, so "Name", "name" and "Name" become "Name", "name 2" and
            // "Name 3".
            var columnsNames = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var metadataItem in _metadata)
            {
                if (!columnsNames.ContainsKey(metadataItem.Name))
                {
                    columnsNames.AddOrSet(metadataItem.Name, 1);
                }
                else
                {
                    columnsNames[metadataItem.Name]++;
                    metadataItem.Name = $"{metadataItem.Name} {columnsNames[metadataItem.Name]}";
                }

                // A name already present in the table is not added again and gets no entry in
                // availableColumnNames, so that list holds one lower-cased name per added column,
                // in metadata order.
                if (!table.Columns.Contains(metadataItem.Name))
                {
                    // DBNull is allowed only in string columns.
                    table.Columns
                         .Add(metadataItem.Name, metadataItem.Type)
                         .AllowDBNull = metadataItem.Type == ADONET.Core.Constants.DotNetTypes.STRING;
                    availableColumnNames.Add(metadataItem.Name.ToLower());
                }
            }

            // Created once for the whole table, so each position is resolved to a column only once
            // and reused for every row.
            var columnIndexCache = new Dictionary<int, int>();
            foreach (var item in _data)
            {
                var newRow = table.NewRow();
                int columnsCountForItem = item.Length;
                // Values beyond the number of added columns are ignored, and a short row leaves
                // its remaining cells at their default.
                for (int i = 0; i < columnsCountForItem && i < availableColumnNames.Count; i++)
                {
                    var columnIndex = GetColumnIndexFromCache(columnIndexCache, i, availableColumnNames, newRow);
                    newRow[columnIndex] = item[i];
                }
                table.Rows.Add(newRow);
            }

            return table;
        }

        private int GetColumnIndexFromCache(Dictionary<int, int> columnIndexCache, int columnIndex, List<string> availableColumnNames, DataRow row)
        {
            if (columnIndexCache == null)
            {
                throw new ArgumentNullException(nameof(columnIndexCache));
            }

            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }

            // The linear search by name runs only on the first lookup of a position;
            // availableColumnNames holds lower-cased names, so the comparison ignores case.
            if (!columnIndexCache.ContainsKey(columnIndex))
            {
                var name = availableColumnNames[columnIndex];
                for (int i = 0; i < row.Table.Columns.Count; i++)
                {
                    if (row.Table.Columns[i].ColumnName.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        columnIndexCache.Add(columnIndex, i);
                        break;
                    }
                }
            }
            if (!columnIndexCache.ContainsKey(columnIndex))
            {
                // Thrown when no table column matches the name recorded for this position.
                throw new Exception($"Cannot find column in table by index {columnIndex}!");
            }

            return columnIndexCache[columnIndex];
        }
    }
}
