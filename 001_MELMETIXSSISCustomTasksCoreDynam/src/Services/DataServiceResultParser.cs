/*
 * Converts a D365BCResultData reply into column metadata plus a list of object arrays, one array
 * per reply row. Each Parse variant first fixes the columns, taken either from the caller, from
 * the reply's Columns, or from a fixed set for table or column listings. It then walks every row,
 * and for each column it finds the entry whose key matches the column name ignoring case and
 * converts that entry's value to the column's type. Row values therefore follow column order, and
 * keys matching no column are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Constants;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public class DataServiceResultParser
    {
        public enum SimpleType
        {
            Int,
            Float,
            DateTime,
            String
        }

        /// <summary>
        /// Maps DateTime to DATE_TIME, Float to DOUBLE and Int to LONG; String and any other value
        /// map to STRING.
        /// </summary>
        static Type GetDotNetType(SimpleType simpleType)
        {
            switch (simpleType)
            {
                case SimpleType.DateTime:
                    return DotNetTypes.DATE_TIME;
                case SimpleType.Float:
                    return DotNetTypes.DOUBLE;
                case SimpleType.Int:
                    return DotNetTypes.LONG;
                default:
                    return DotNetTypes.STRING;
            }
        }

        /// <summary>
        /// Rows are shaped to the caller's fields, not to the reply's Columns. resultData.Values
        /// must be non-null, because the loop reads its Count.
        /// </summary>
        public static void Parse(D365BCResultData resultData, ColumnMetadata[] fields, out List<object[]> values)
        {
            var colCount = fields.Length;
            values = new List<object[]>();

            for (var index = 0; index < resultData.Values.Count; index++)
            {
                var row = resultData.Values[index];
                var rowObjects = new object[colCount];

                for (var i = 0; i < fields.Length; i++)
                {
                    string fIndexi = fields[i].Name;

                    // A missing key yields the default pair, whose Key is null, so that slot stays
                    // null. When two keys differ only in case, the first one wins.
                    var field = row.Where(x => x.Key.Equals(fIndexi, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (field.Key != null)
                        rowObjects[i] = field.Value.To(fields[i].Type);
                }

                values.Add(rowObjects);
            }
        }

        public static void Parse(D365BCResultData resultData, out ColumnMetadata[] fields, out List<object[]> values)
        {
            // Columns come from the reply itself. For example, columns No and Name with a row
            // holding name = X and no = 1 give fields [No, Name] and the row [converted 1, X],
            // whatever order the keys came in.
            var colCount = resultData.Columns.Count;
            fields = new ColumnMetadata[colCount];

            for (var index = 0; index < colCount; index++)
            {
                var col = resultData.Columns[index];

                // StringLength takes DataSize, Value keeps the column's ID, and OriginalIndex
                // records the position in Columns.
                var cData = new ColumnMetadata
                {
                    Type = D365BCTypeResolver.ConvertD365BCDataTypeToTableType(col.DataType),
                    Name = col.Name,
                    OriginalIndex = index,
                    StringLength = col.DataSize,
                    Value = col.ID
                };

                fields[index] = cData;
            }

            values = new List<object[]>();

            for (var index = 0; index < resultData.Values.Count; index++)
            {
                var row = resultData.Values[index];
                var rowObjects = new object[colCount];

                for (var i = 0; i < fields.Length; i++)
                {
                    string fIndexi = fields[i].Name;

                    var field = row.Where(x => x.Key.Equals(fIndexi, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (field.Key != null)
                        rowObjects[i] = field.Value.To(fields[i].Type);
                }

                values.Add(rowObjects);
            }
        }

        public static void ParseTableInfo(D365BCResultData resultData, out ColumnMetadata[] fields, out List<object[]> values)
        {
            // A fixed two-column layout for table listings, so only the row keys ID and Name are
            // read.
            var colCount = 2;
            fields = new ColumnMetadata[colCount];
            fields[0] = new ColumnMetadata("ID", typeof(System.Int32));
            fields[1] = new ColumnMetadata("Name", typeof(System.String));

            values = new List<object[]>();

            for (var index = 0; index < resultData.Values.Count; index++)
            {
                var row = resultData.Values[index];
                var rowObjects = new object[colCount];

                for (var i = 0; i < fields.Length; i++)
                {
                    string fIndexi = fields[i].Name;

                    var field = row.Where(x => x.Key.Equals(fIndexi, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (field.Key != null)
                        rowObjects[i] = field.Value.To(fields[i].Type);
                }

                values.Add(rowObjects);
            }
        }

        public static void ParseColumnInfo(D365BCResultData resultData, out ColumnMetadata[] fields, out List<object[]> values)
        {
            // A fixed four-column layout for column listings, with integer ID and DataSize and
            // string Name and DataType.
            var colCount = 4;
            fields = new ColumnMetadata[colCount];
            fields[0] = new ColumnMetadata("ID", typeof(System.Int32));
            fields[1] = new ColumnMetadata("Name", typeof(System.String));
            fields[2] = new ColumnMetadata("DataType", typeof(System.String));
            fields[3] = new ColumnMetadata("DataSize", typeof(System.Int32));


            values = new List<object[]>();

            for (var index = 0; index < resultData.Values.Count; index++)
            {
                var row = resultData.Values[index];
                var rowObjects = new object[colCount];

                for (var i = 0; i < fields.Length; i++)
                {
                    string fIndexi = fields[i].Name;

                    var field = row.Where(x => x.Key.Equals(fIndexi, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (field.Key != null)
                        rowObjects[i] = field.Value.To(fields[i].Type);
                }

                values.Add(rowObjects);
            }
        }
    }
}
