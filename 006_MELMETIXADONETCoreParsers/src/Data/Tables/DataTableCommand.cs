using System;
using System.Data;
using System.Data.Common;
using MELMETIX.ADONET.Core.Parsers;

namespace MELMETIX.ADONET.Core.Data.Tables
{
    /// <summary>
    /// A command whose text is one SELECT statement: ExecuteReader parses it into a request and
    /// hands that to the subclass's reader.
    /// </summary>
    public abstract class DataTableCommand<TConnection> : DbCommand where TConnection : DbConnection
    {
        public override string CommandText { get; set; }

        public new TConnection Connection { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (TConnection) value; }
        }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbParameterCollection DbParameterCollection => throw new NotSupportedException();

        protected override DbTransaction DbTransaction
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Builds the request from the command text. A subclass may override it to take its own
        /// additions off the text before calling the base.
        /// </summary>
        protected virtual DataTableRequest CreateRequest(string commandText)
        {
            return new DataTableRequest {Query = SqlSelectParser.Parse(commandText)};
        }

        protected abstract IDataReader ExecuteReader(DataTableRequest request);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return (DbDataReader) ExecuteReader(CreateRequest(CommandText));
        }

        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException();
        }

        public override object ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException();
        }
    }
}
