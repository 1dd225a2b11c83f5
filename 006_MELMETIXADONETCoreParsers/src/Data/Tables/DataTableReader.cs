/*
 * Serves a DataTable that the subclass builds on demand, passing every row and value call to a
 * System.Data.DataTableReader over it. The result and the inner reader are each cached in a field
 * after they are first made. Members that need only the table, such as HasRows and FieldCount,
 * load the result but create no inner reader. Close and IsClosed act only on an inner reader that
 * already exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Shared.Utilities;

namespace MELMETIX.ADONET.Core.Data.Tables
{
    /// <summary>
    /// Reads the table a subclass loads. Nothing is loaded until the result, its metadata or its
    /// rows are first asked for; then LoadResult runs once.
    /// </summary>
    public abstract class DataTableReader<TConnection> : DbDataReader where TConnection : DbConnection
    {
        /// <summary>
        /// Null until Result is first read; it is filled with what LoadResult returns.
        /// </summary>
        private DataTableResult _result;
        /// <summary>
        /// Created from Result.Table on the first row or value access, so it reads the table as it
        /// stands at that moment.
        /// </summary>
        private System.Data.DataTableReader _reader;

        protected DataTableReader(DataTableRequest request, TConnection connection)
        {
            Request = request;
            Connection = connection;
        }

        public DataTableRequest Request { get; }

        public TConnection Connection { get; }

        protected ILogger Logger { get; set; }

        protected abstract DataTableResult LoadResult();

        /// <summary>
        /// The ?? caching means that later reads return the same result object and do not call
        /// LoadResult again while it is non-null.
        /// </summary>
        public DataTableResult Result => _result ?? (_result = LoadResult());

        /// <summary>
        /// The result's columns, in table order.
        /// </summary>
        public IList<ColumnMetadata> Metadata => Result.Table.Columns.Cast<DataColumn>()
            .Select(c => new ColumnMetadata(c.ColumnName, c.DataType) {OriginalIndex = c.Ordinal, StringLength = c.MaxLength})
            .ToList();

        /// <summary>
        /// The first access here may also trigger LoadResult through Result.
        /// </summary>
        private System.Data.DataTableReader Reader => _reader ?? (_reader = Result.Table.CreateDataReader());

        /// <summary>
        /// Counts the table's rows and not the reader's position, so it stays true after every row
        /// has been read.
        /// </summary>
        public override bool HasRows => Result.Table.Rows.Count > 0;

        /// <summary>
        /// As with any DbDataReader, the first call moves to the first row, and value accessors
        /// need a successful Read first.
        /// </summary>
        public override bool Read() => Reader.Read();

        /// <summary>
        /// The inner reader covers a single table, so there is no further result set to move to.
        /// </summary>
        public override bool NextResult() => Reader.NextResult();

        public override int Depth => 0;

        /// <summary>
        /// False before any row access, because a reader that was never created counts as open.
        /// </summary>
        public override bool IsClosed => _reader != null && _reader.IsClosed;

        /// <summary>
        /// -1 because the reader only serves queried rows and changes nothing.
        /// </summary>
        public override int RecordsAffected => -1;

        public override int FieldCount => Result.Table.Columns.Count;

        /// <summary>
        /// Indexers and getters use the inner reader's current row and column order.
        /// </summary>
        public override object this[int ordinal] => Reader[ordinal];

        public override object this[string name] => Reader[name];

        public override string GetName(int ordinal) => Reader.GetName(ordinal);

        public override int GetOrdinal(string name) => Reader.GetOrdinal(name);

        public override string GetDataTypeName(int ordinal) => Reader.GetDataTypeName(ordinal);

        public override Type GetFieldType(int ordinal) => Reader.GetFieldType(ordinal);

        public override DataTable GetSchemaTable() => Reader.GetSchemaTable();

        public override object GetValue(int ordinal) => Reader.GetValue(ordinal);

        public override int GetValues(object[] values) => Reader.GetValues(values);

        public override bool IsDBNull(int ordinal) => Reader.IsDBNull(ordinal);

        public override bool GetBoolean(int ordinal) => Reader.GetBoolean(ordinal);

        public override byte GetByte(int ordinal) => Reader.GetByte(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) =>
            Reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

        public override char GetChar(int ordinal) => Reader.GetChar(ordinal);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) =>
            Reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

        public override DateTime GetDateTime(int ordinal) => Reader.GetDateTime(ordinal);

        public override decimal GetDecimal(int ordinal) => Reader.GetDecimal(ordinal);

        public override double GetDouble(int ordinal) => Reader.GetDouble(ordinal);

        public override float GetFloat(int ordinal) => Reader.GetFloat(ordinal);

        public override Guid GetGuid(int ordinal) => Reader.GetGuid(ordinal);

        public override short GetInt16(int ordinal) => Reader.GetInt16(ordinal);

        public override int GetInt32(int ordinal) => Reader.GetInt32(ordinal);

        public override long GetInt64(int ordinal) => Reader.GetInt64(ordinal);

        public override string GetString(int ordinal) => Reader.GetString(ordinal);

        public override IEnumerator GetEnumerator() => Reader.GetEnumerator();

        /// <summary>
        /// Does not load anything. If no inner reader exists yet, Close does nothing. The
        /// connection is left as it is.
        /// </summary>
        public override void Close()
        {
            _reader?.Close();
        }

        /// <summary>
        /// Close runs only when disposing is true; the logger is disposed in both cases if it is
        /// set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            Logger?.Dispose(disposing);
            base.Dispose(disposing);
        }
    }
}
