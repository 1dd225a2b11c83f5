/*
 * Reads table lists, column metadata and rows from a D365BC service by sending SQL-like query
 * strings through a D365BCConnection. ExecuteCommand opens a new connection for each call. When
 * EnableCache is true, GetAllTables and GetTableColumns keep their results in memory. ResetCache
 * only raises a flag, and CheckCacheState clears the caches at the next lookup. To build a row
 * query, ChangeTableColumnsDataToInt swaps the table name for its numeric ID, expands "*" into the
 * table's columns and passes columns and filters to SQLQueryManipulator; the Format helpers then
 * fill a PredefinedSqlQueries template. Connect tests a connection by asking for the Company
 * table's columns and returns any exception inside the status object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using MELMETIX.ADONET.Core.Data.Common;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Utilities;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Extensions;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API
{
    public class D365BCDataProvider
    {
        #region Public Properties

        /// <summary>
        /// When true, table and column lookups are read from and stored in the in-memory caches.
        /// When false, every lookup queries the service and nothing is stored.
        /// </summary>
        public bool EnableCache { get; set; }

        #endregion
        /// <summary>
        /// Set by ResetCache and consumed by CheckCacheState, which clears both caches and lowers
        /// the flag again.
        /// </summary>
        private bool _resetCache;
        /// <summary>
        /// Table list sorted by name. It is null until the first fetch with caching on, and again
        /// after a reset.
        /// </summary>
        private D365BCTableInfo[] _cachedtables;
        private D365BCConnectionDetails _connectionDetails;
        /// <summary>
        /// Keyed with InvariantCultureIgnoreCase, so "Customer" and "customer" share one entry.
        /// </summary>
        private readonly Dictionary<string, List<TableColumn>> _cachedColumns;

        /// <summary>
        /// Chains to the parameterless constructor first so the column cache exists. A null
        /// argument leaves _connectionDetails null, and that null then reaches
        /// BuildConnectionString on every later query.
        /// </summary>
        public D365BCDataProvider(D365BCConnectionDetails connectionDetails) : this()
        {
            if (connectionDetails != null)
            {
                _connectionDetails = connectionDetails;
            }
        }
        public D365BCDataProvider()
        {
            _cachedColumns = new Dictionary<string, List<TableColumn>>(StringComparer.InvariantCultureIgnoreCase);
            _cachedtables = null;
            EnableCache = true;
        }

        /// <summary>
        /// Clearing is deferred to the next GetAllTables or GetTableColumns call, so repeated calls
        /// cost nothing extra.
        /// </summary>
        public void ResetCache()
        {
            _resetCache = true;
        }

        /// <summary>
        /// Failures, including null details, come back as a D365BCConnectionStatus built from the
        /// exception rather than being thrown. The details passed here are used only for this test
        /// and are not stored in _connectionDetails.
        /// </summary>
        public D365BCConnectionStatus Connect(D365BCConnectionDetails connectionDetails)
        {
            try
            {
                if (connectionDetails == null)
                {
                    throw new Exception("Connection details are empty or invalid.");
                }
                return ConnectToD365BCInstance(connectionDetails);
            }
            catch (Exception ex)
            {
                return new D365BCConnectionStatus(ex);
            }
        }

        public void ReleaseConnection()
        {

        }


        /// <summary>
        /// The table name is inserted into the quoted TABLE_NAME filter. The reader is cast to
        /// D365BCServiceColumnsReader, so the connection must return that reader type for this
        /// query.
        /// </summary>
        private List<D365BCColumn> GetD365BCColumns(string tableName)
        {
            return ExecuteCommand(_connectionDetails, string.Format(PredefinedSqlQueries.SelectColumnsFormat, tableName), reader => 
            {
                return (reader as D365BCServiceColumnsReader).GetColumnsInternal();
            }); 
        }

        /// <summary>
        /// Each metadata column becomes a TableColumn whose type text comes from
        /// D365BCTypeResolver. The list is sorted by name and cached under the requested table
        /// name.
        /// </summary>
        public List<TableColumn> GetTableColumns(string tableName)
        {
            CheckCacheState();
            // The cache is used only when caching is on, the name is not blank and the stored
            // entry is not null.
            if (EnableCache && !tableName.IsNullOrEmptyOrWhitespace() && _cachedColumns.ContainsKey(tableName) && _cachedColumns[tableName]!=null)
            {
                return _cachedColumns[tableName];
            }
            var columns = new List<TableColumn>();
            var metaDataColumns = GetD365BCColumns(tableName);
            foreach(var column in metaDataColumns)
            {
                var columnType = D365BCTypeResolver.ConvertD365BCDataTypeToTableType(column.DataType).ToString();
                var tableColumn = new TableColumn(column.Name, columnType, column.DataSize, column.ID);
                columns.Add(tableColumn);
            }
            columns = columns.OrderBy(c => c.Name).ToList();
            if (EnableCache)
            {
                _cachedColumns.AddOrSet(tableName, columns);
            }
            return columns;
        }

        /// <summary>
        /// Rewrites the request in place through its ref parameters. If "Customer" has ID 18, the
        /// table name becomes "18", and a name that no table matches becomes "0". The column
        /// metadata is still looked up by the original name.
        /// </summary>
        void ChangeTableColumnsDataToInt(ref string requestTableName, ref List<TableColumn> requestColumns, ref List<FilterCondition> filterConditions)
        {
            // A lambda cannot capture a ref parameter, so the name is copied into a local before
            // the Where filter uses it.
            var recievedTableName = requestTableName;
            var id =  GetAllTables().Where(x=>x.Name.Equals(recievedTableName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault()?.ID;
            requestTableName = (id??0).ToString();
            var d365BCColumns = GetTableColumns(recievedTableName);
            // Expansion happens only when the list holds exactly one column named "*", ignoring
            // case and surrounding spaces. A "*" mixed with other columns is not expanded.
            if(requestColumns.Count==1 && requestColumns[0].Name.Trim().ToLower().Equals("*"))
            {
                requestColumns = new List<TableColumn>(d365BCColumns.Clone());
            }
            SQLQueryManipulator.ReplaceFieldNamesToStringFromIntFromD365BCColumn(d365BCColumns, ref requestColumns, ref filterConditions);
        }

        /// <summary>
        /// Builds a query without LIMIT or OFFSET. The reader must be a D365BCServiceBaseReader,
        /// whose result table is returned.
        /// </summary>
        public DataTable GetData(D365BCQuery query)
        {
            if (query == null)
            {
                throw new Exception("Cannot fetch any data - missing query!");
            }
            string queryString = BuildQuery(query);
            return ExecuteCommand(_connectionDetails, queryString, reader => (reader as D365BCServiceBaseReader).GetResult()).Table;
        }

        /// <summary>
        /// Paging overload. limit and offset are plain ints, so both always appear in the
        /// LIMIT/OFFSET template.
        /// </summary>
        public DataTable GetData(string tableName, List<TableColumn> tableColumns, int limit, int offset, List<FilterCondition> filterConditions)
        {
            string queryString = BuildQuery(tableName, tableColumns, limit, offset, filterConditions);
            return ExecuteCommand(_connectionDetails, queryString, reader => (reader as D365BCServiceBaseReader).GetResult()).Table;
        }


        /// <summary>
        /// The array is sorted by name with InvariantCulture. If the reader returns no list, null
        /// is stored, and because the cache check needs a non-null value, the next call queries the
        /// service again.
        /// </summary>
        public D365BCTableInfo[] GetAllTables()
        {
            CheckCacheState();
            Console.WriteLine(EnableCache);
            Console.WriteLine(_cachedtables?.Length);
            if (EnableCache && _cachedtables != null)
            {
                return _cachedtables;
            }
            var tables = ExecuteCommand(_connectionDetails, PredefinedSqlQueries.SelectTables, reader =>
            {
                var tablesList = (reader as D365BCServiceTableReader).GetTablesInternal();
                return tablesList?.OrderBy(i=>i.Name, StringComparer.InvariantCulture).ToArray();
            });
            Console.WriteLine(EnableCache);
            Console.WriteLine(tables?.Length);
            
            if (EnableCache)
            { 
                _cachedtables = tables;
            }
            Console.WriteLine(_cachedtables?.Length);
            return tables;
        }

        #region Private Methods

        private D365BCConnectionStatus ConnectToD365BCInstance(D365BCConnectionDetails connectionDetails)
        {
            return ExecuteCommand(connectionDetails, string.Format(PredefinedSqlQueries.SelectColumnsFormat, PredefinedSqlQueries.CompanyTableName), reader => new D365BCConnectionStatus((reader as D365BCServiceBaseReader).HasDataOrMetadata()));
        }

        /// <summary>
        /// Opens, uses and disposes a separate connection, command and reader for each call.
        /// dataReaderFunc must fully consume the reader before returning, because the reader is
        /// closed right after.
        /// </summary>
        private TResult ExecuteCommand<TResult>(D365BCConnectionDetails connectionDetails, string queryString, Func<IDataReader, TResult> dataReaderFunc)
        {
            using (var connection = new D365BCConnection(BuildConnectionString(connectionDetails)))
            {
                connection.Open();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = queryString;
                    cmd.Connection = connection;
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Any result that reads lazily from the reader would fail once the using
                        // blocks dispose it, so callers return lists, arrays or tables.
                        var result = dataReaderFunc(reader);
                        return result;
                    }
                }
            }
        }

        private string BuildConnectionString(D365BCConnectionDetails connectionDetails)
        {
            return D365BCConnectionDetails.BuildConnectionString(connectionDetails);
        }


        /// <summary>
        /// Runs at the start of every cache read so that a pending reset takes effect before a
        /// cached value can be returned.
        /// </summary>
        private void CheckCacheState()
        {
            if (_resetCache)
            {
                _cachedtables = null;
                _cachedColumns.Clear();
                _resetCache = false;
            }
        }

        /// <summary>
        /// Works on new lists built from the query's lists, so the ref rewriting below reassigns
        /// only these locals. A null TableName fails at Trim. The result looks like "SELECT [a],[b]
        /// FROM [18]", with a WHERE clause added when any filter survives.
        /// </summary>
        private string BuildQuery(D365BCQuery query)
        {
            var tableName = query.TableName.Trim();
            var filterConditions = query.WhereConditions.IsNullOrEmpty() ? new List<FilterCondition>() : new List<FilterCondition>(query.WhereConditions.Clone());
            var tableColumns = query.Columns.IsNullOrEmpty() ? new List<TableColumn>() : new List<TableColumn>(query.Columns.Clone());

            ChangeTableColumnsDataToInt(ref tableName, ref tableColumns, ref filterConditions);

            var fixedTableName = FormatTableName(tableName);
            var fixedTableColumns = FormatTableColumnNames(tableColumns);
            var fixedWhereCondition = FormatWhereClause(filterConditions);

            // In the no-limits WHERE template the clause sits at placeholder {2}, matching the
            // third argument here.
            var queryFormatStr = fixedWhereCondition.IsNullOrEmptyOrWhitespace() ? PredefinedSqlQueries.SelectFromTableFormatNoLimits : PredefinedSqlQueries.SelectFromTableFormatWithWhereNoLimits;
            return string.Format(queryFormatStr, fixedTableColumns, fixedTableName, fixedWhereCondition);
        }

        /// <summary>
        /// Arguments fill the placeholders by position: columns {0}, table {1}, limit {2}, offset
        /// {3}, where {4}. For example, limit 1000, offset 2000 and no filters give "SELECT [a],[b]
        /// FROM [18] LIMIT 1000 OFFSET 2000".
        /// </summary>
        private string BuildQuery(string tableName, List<TableColumn> tableColumns, int limit, int offset, List<FilterCondition> filterConditions)
        {
            ChangeTableColumnsDataToInt(ref tableName, ref tableColumns, ref filterConditions);
            var fixedTableName = FormatTableName(tableName);
            var fixedTableColumns = FormatTableColumnNames(tableColumns);
            var fixedLimit = FormatLimit(limit);
            var fixedOffset = FormatOffset(offset);
            var fixedWhereCondition = FormatWhereClause(filterConditions);

            var queryFormatStr = fixedWhereCondition.IsNullOrEmptyOrWhitespace() ? PredefinedSqlQueries.SelectFromTableFormat : PredefinedSqlQueries.SelectFromTableFormatWithWhere;

            return string.Format(queryFormatStr, fixedTableColumns, fixedTableName, fixedLimit, fixedOffset, fixedWhereCondition);
        }

        /// <summary>
        /// Returns null for no conditions, which selects the template without WHERE. A condition
        /// whose column (after bracket trimming), operator or value is blank is dropped silently.
        /// The rest are joined with " AND ", each as bracketed column, operator and quoted value
        /// with no spaces between them. If every condition is dropped, the empty result also
        /// selects the template without WHERE.
        /// </summary>
        private string FormatWhereClause(List<FilterCondition> filterConditions)
        {
            if (filterConditions.IsNullOrEmpty())
            {
                return null;
            }

            var filters = new List<string>();
            foreach (var fc in filterConditions)
            {
                if (!(SQLQueryProcessor.TrimBrackets(fc.ColumnName).IsNullOrEmptyOrWhitespace() || fc.Operator.IsNullOrEmptyOrWhitespace() || fc.ColumnValue.IsNullOrEmptyOrWhitespace()))
                {
                    var column = SQLQueryProcessor.EnsureBrackets(fc.ColumnName);
                    var value = SQLQueryProcessor.EnsureQuotes(fc.ColumnValue);
                    filters.Add(column + fc.Operator + value);
                }
            }
            return string.Join(" AND ", filters);
        }

        /// <summary>
        /// A null offset yields null, which would leave an empty OFFSET in the paging template.
        /// </summary>
        private string FormatOffset(int? offset)
        {
            if (!offset.HasValue)
            {
                return null;
            }
            return offset.ToString();
        }

        private string FormatLimit(int? limit)
        {
            if (!limit.HasValue)
            {
                return null;
            }
            return limit.ToString();
        }

        /// <summary>
        /// Each name is stripped of any brackets and then enclosed again, so "[No]" and "No"
        /// produce the same text. Names are joined with commas and no spaces.
        /// </summary>
        private string FormatTableColumnNames(List<TableColumn> tableColumns)
        {
            if (tableColumns == null || tableColumns.Count == 0)
            {
                throw new Exception("Query is missing columns specified!");
            }

            var columns = tableColumns.Select(c => SQLQueryProcessor.TrimBrackets(c?.Name)).Select(SQLQueryProcessor.EncloseWithBrackets);
            return string.Join(",", columns);
        }

        /// <summary>
        /// Rejects a blank name, and also a name that is empty once its brackets are trimmed.
        /// </summary>
        private string FormatTableName(string tableName)
        {
            if (tableName.IsNullOrEmptyOrWhitespace())
            {
                throw new Exception("Please, specify Table to select data from!");
            }
            tableName = SQLQueryProcessor.TrimBrackets(tableName);
            if (tableName.Length < 1)
            {
                throw new Exception("Please, specify Table to select data from!");
            }
            return SQLQueryProcessor.EncloseWithBrackets(tableName);
        }

        #endregion

    }
}
