/*
 * Reads metadata and rows from a Dynamics 365 instance through the AX7 ADO.NET driver. Each query
 * method turns its inputs into a SQL-like text and hands it to ExecuteCommand. ExecuteCommand
 * builds a connection string from the stored details, opens a fresh connection, runs the text, and
 * lets a callback turn the reader into the result. Table lists and per-table column lists are
 * cached in memory. ResetCache only raises a flag, and the caches are emptied the next time
 * GetAllTables or GetTableColumns runs. Connect pings with the details passed to it, not with
 * those stored at construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.AX7;
using MELMETIX.AX7.Core.Readers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API
{
    public class D365DataProvider
    {
        /// <summary>
        /// Column lists keyed by table name, compared case-insensitively, so CustTable and
        /// CUSTTABLE share one entry.
        /// </summary>
        private readonly Dictionary<string, List<TableColumn>> _cachedColumns;

        /// <summary>
        /// Set by ResetCache and consumed by CheckCacheState, so clearing waits until the next
        /// cached read.
        /// </summary>
        private bool _resetCache = false;

        /// <summary>
        /// Result of the last GetAllTables call made while caching was on. Null means nothing is
        /// cached yet, so the next call queries the server.
        /// </summary>
        private Models.AxTableInfo[] _cachedtables;

        /// <summary>
        /// Used by every query except Connect. It stays null with the parameterless constructor,
        /// and null details produce an empty connection string.
        /// </summary>
        private readonly D365ConnectionDetails _connectionDetails;

        /// <summary>
        /// When false, cached values are neither read nor written. Entries already cached are kept
        /// and are used again once caching is switched back on.
        /// </summary>
        public bool EnableCache { get; set; }

        /// <summary>
        /// Chains to the parameterless constructor so the cache dictionary exists and caching is on
        /// before the details are stored.
        /// </summary>
        public D365DataProvider(D365ConnectionDetails connectionDetails) : this()
        {
            _connectionDetails = connectionDetails;
        }

        public D365DataProvider()
        {
            _cachedColumns = new Dictionary<string, List<TableColumn>>(StringComparer.InvariantCultureIgnoreCase);
            _cachedtables = null;
            EnableCache = true;
        }

        public void ResetCache()
        {
            _resetCache = true;
        }

        /// <summary>
        /// Never throws. A null argument, or any exception while opening or pinging, comes back as
        /// a status with IsSuccess false and the exception messages.
        /// </summary>
        public D365ConnectionStatus Connect(D365ConnectionDetails connectionDetails)
        {
            try
            {
                if (connectionDetails == null)
                {
                    throw new Exception("Connection details are empty or invalid.");
                }

                return ConnectToD365Instance(connectionDetails);
            }
            catch (Exception e)
            {
                return new D365ConnectionStatus(e);
            }
        }

        public void ReleaseConnection()
        {
            //NotImplemented as Connections are always open and closed after each query was executed
        }

        public List<TableColumn> GetTableColumns(string tableName)
        {
            // Applies a pending ResetCache before the cache is consulted.
            CheckCacheState();
            // A blank table name skips the cache lookup but still runs the query.
            if (EnableCache && !tableName.IsNullOrEmptyOrWhitespace())
            {
                if (_cachedColumns.ContainsKey(tableName) && _cachedColumns[tableName] != null)
                {
                    return _cachedColumns[tableName];
                }
            }
            // Single quotes in the name are doubled so it stays inside the string literal, e.g.
            // O'Neil is sent as 'O''Neil'. Each row is then read by position: name, type, string
            // length.
            var res = ExecuteCommand(_connectionDetails, $@"SELECT * FROM [SYS].[COLUMNS] WHERE TABLE_NAME = '{tableName?.Replace("'", "''")}'", dataReader =>
            {
                var cols = new List<TableColumn>();
                while (dataReader.Read())
                {
                    var n = dataReader.GetString(0);
                    var t = dataReader.GetString(1);
                    var l = dataReader.GetInt32(2);
                    var tc = new TableColumn(n, t, l);
                    cols.Add(tc);
                }
                // The columns are sorted by name with the default string comparer, so the order
                // does not depend on the row order the server returns.
                var sortedList = cols.OrderBy(c => c.Name).ToList();
                return sortedList;
            });

            if (EnableCache)
            {
                _cachedColumns.AddOrSet(tableName, res);
            }

            return res;
        }

        /// <summary>
        /// Fetches every matching row with no LIMIT or OFFSET. The reader is cast to AX7Reader,
        /// whose GetResult supplies the table.
        /// </summary>
        public DataTable GetData(D365Query query)
        {
            if (query == null)
            {
                throw new Exception("Cannot fetch any data - missing query!");
            }

            //1. build string-query
            string strQuery = BuildQuery(query);

            //2. Execute query
            DataTableResult dRes = ExecuteCommand(_connectionDetails, strQuery, dataReader =>
            {
                var res = ((AX7Reader)dataReader).GetResult();
                return res;
            });

            return dRes.Table;
        }

        /// <summary>
        /// Paged variant, e.g. limit 100 and offset 200 end the query with LIMIT 100 OFFSET 200. A
        /// blank table name or an empty column list throws from BuildQuery before anything is sent.
        /// </summary>
        public DataTable GetData(string tableName, List<TableColumn> tableColumns, int limit, int offset, List<FilterCondition> filterConditions, ValidTimeState validTimeState)
        {
            //1. build string-query
            string strQuery = BuildQuery(tableName, tableColumns, limit, offset, filterConditions, validTimeState);

            //2. Execute query
            DataTableResult dRes = ExecuteCommand(_connectionDetails, strQuery, dataReader =>
            {
                var res = ((AX7Reader)dataReader).GetResult();
                return res;
            });

            return dRes.Table;
        }

        /// <summary>
        /// Lists every table and copies each driver record into Models.AxTableInfo, so callers get
        /// the model type. The list is sorted by name with the invariant culture. The reader is
        /// cast to Ax7SystemTablesOnlineReader.
        /// </summary>
        public Models.AxTableInfo[] GetAllTables()
        {
            CheckCacheState();
            Console.WriteLine(EnableCache);
            Console.WriteLine(_cachedtables?.Length);
            if (EnableCache)
            {
                if (_cachedtables != null)
                {
                    return _cachedtables;
                }
            }
            Models.AxTableInfo[] arrAtis = ExecuteCommand(_connectionDetails, PredefinedSqlQueries.SelectTables, dataReader =>
            {
                var tis = ((Ax7SystemTablesOnlineReader)dataReader).GetTablesInternal();
                // A null list from the reader yields null, and a null cached value sends the next
                // call back to the server.
                return tis?.Select(t => new Models.AxTableInfo
                {
                    Name = t.Name, Visible = t.Visible, IsValidTimeStateTable = t.IsValidTimeStateTable,
                    CreateRecIdIndex = t.CreateRecIdIndex,
                    CreatedBy = t.CreatedBy, CreatedDateTime = t.CreatedDateTime,
                    CreatedTransactionId = t.CreatedTransactionId,
                    CrossCompany = t.CrossCompany, Group = t.Group, ModifiedBy = t.ModifiedBy,
                    ModifiedDateTime = t.ModifiedDateTime,
                    ModifiedTime = t.ModifiedTime, Release = t.Release, SystemTable = t.SystemTable, Type = t.Type
                }).OrderBy(i => i.Name, StringComparer.InvariantCulture).ToArray();
            });
            Console.WriteLine(EnableCache);
            Console.WriteLine(arrAtis?.Length);
            if (EnableCache)
            {
                _cachedtables = arrAtis;
            }
            Console.WriteLine(_cachedtables?.Length);
            return arrAtis;
        }

        public Models.AxTableInfo GetTableInfo(string selectedTable)
        {
            // Searches the full, possibly cached list case-insensitively and returns null when no
            // table matches.
            return GetAllTables().FirstOrDefault(t => t != null && t.Name != null && t.Name.Equals(selectedTable, StringComparison.InvariantCultureIgnoreCase));
        }

        private D365ConnectionStatus ConnectToD365Instance(D365ConnectionDetails connectionDetails)
        {
            return ExecuteCommand(connectionDetails, PredefinedSqlQueries.PingD365Instance, dataReader =>

            {
                // Success means the one-row ping returned rows or at least column metadata.
                var cStat = new D365ConnectionStatus(((AX7Reader)dataReader).HasDataOrMetadata());
                return cStat;
            });
        }

        /// <summary>
        /// Opens a new connection for each call and disposes the connection, command and reader
        /// before returning. The callback must therefore read everything it needs before it
        /// returns. Exceptions from opening or executing reach the caller, except in Connect, which
        /// catches them.
        /// </summary>
        private TResult ExecuteCommand<TResult>(D365ConnectionDetails connectionDetails, string queryString, Func<IDataReader, TResult> dataReaderFunc)
        {
            var connString = BuildConnectionString(connectionDetails);
            using (var ax7Conn = new AX7Connection(connString))
            {
                ax7Conn.Open();
                using (var cmnd = ax7Conn.CreateCommand())
                {
                    Console.WriteLine(queryString);
                    cmnd.CommandText = queryString;
                    cmnd.Connection = ax7Conn;
                    using (var rdr = cmnd.ExecuteReader())
                    {
                        var res = dataReaderFunc.Invoke(rdr);
                        return res;
                    }
                }
            }
        }

        private string BuildConnectionString(D365ConnectionDetails connectionDetails)
        {
            D365ConnectionStringBuilder builder = new D365ConnectionStringBuilder();
            return builder.BuildConnectionString(connectionDetails);
        }

        /// <summary>
        /// Runs at the start of each cached read. It clears both caches and lowers the flag, so a
        /// reset takes effect once.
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
        /// Builds an unpaged query: bracketed columns, bracketed table, an optional WHERE, then any
        /// valid-time-state options. Example: table CustTable with columns AccountNum and Name and
        /// no conditions gives SELECT [AccountNum],[Name] FROM [CustTable].
        /// </summary>
        public string BuildQuery(D365Query query)
        {
            string tableNameSql = FormatTableName(query.TableName);
            string columnNamesSql = FormatTableColumnNames(query.Columns);
            string whereClauseSql = FormatWhereClause(query.WhereConditions);
            
            // An empty WHERE selects the format without WHERE; that happens with no conditions or
            // when every condition is dropped. In this unpaged format the WHERE text is
            // placeholder {2}.
            return String.Format(whereClauseSql.IsNullOrEmptyOrWhitespace() ? PredefinedSqlQueries.SelectFromTableFormatNoLimits : PredefinedSqlQueries.SelectFromTableFormatWithWhereNoLimits, columnNamesSql, tableNameSql, whereClauseSql) + 
                   GetValidTimeStateOptions(query.ValidTimeState);
        }

        /// <summary>
        /// Appends a driver OPTIONS suffix. QueryType is matched case-insensitively. current needs
        /// nothing else, asOf needs AsOfDate, and range needs both range ends. When a value is
        /// missing or the type is anything else, nothing is appended. The IsDateTime flags choose
        /// between full date-time values and date-only values, whose time part StripTime removes.
        /// </summary>
        private string GetValidTimeStateOptions(ValidTimeState validTimeState)
        {
            string res = string.Empty;
            if (validTimeState != null)
            {
                if (validTimeState.QueryType?.Equals("current",StringComparison.InvariantCultureIgnoreCase)??false)
                {
                    res = res + " (OPTIONS:ValidTimeStateQueryType=current;)";
                }
                else if ((validTimeState.QueryType?.Equals("asOf", StringComparison.InvariantCultureIgnoreCase) ?? false) && !validTimeState.AsOfDate.IsNullOrEmptyOrWhitespace())
                {
                    if (validTimeState.AsOfIsDateTime)
                    {
                        res = res + " (OPTIONS:ValidTimeStateQueryType=asOf;ValidTimeStateAsOfDateTime=" + validTimeState.AsOfDate + ";)";
                    }
                    else
                    {
                        res = res + " (OPTIONS:ValidTimeStateQueryType=asOf;ValidTimeStateAsOfDate=" + StripTime(validTimeState.AsOfDate) + ";)";
                    }
                }
                else if ((validTimeState.QueryType?.Equals("range", StringComparison.InvariantCultureIgnoreCase) ?? false) && !validTimeState.RangeFromDate.IsNullOrEmptyOrWhitespace() && !validTimeState.RangeToDate.IsNullOrEmptyOrWhitespace())
                {
                    string from;
                    if (validTimeState.RangeIsDateTime)
                    {
                        from = "ValidTimeStateDateTimeRangeFrom=" + validTimeState.RangeFromDate;
                    }
                    else
                    {
                        from = "ValidTimeStateDateRangeFrom=" + StripTime(validTimeState.RangeFromDate);
                    }
                    string to;
                    if (validTimeState.RangeIsDateTime)
                    {
                        to = "ValidTimeStateDateTimeRangeTo=" + validTimeState.RangeToDate;
                    }
                    else
                    {
                        to = "ValidTimeStateDateRangeTo=" + StripTime(validTimeState.RangeToDate);
                    }
                    // Example with date-only values a and b:
                    // (OPTIONS:ValidTimeStateQueryType=range;ValidTimeStateDateRangeFrom=a;ValidTimeStateDateRangeTo=b;).
                    res = res + " (OPTIONS:ValidTimeStateQueryType=range;" + from + ";" + to + ";)";
                }
            }
            return res;
        }

        private string StripTime(string dateTimeString)
        {
            if (dateTimeString == null)
            {
                return dateTimeString;
            }
            // Cuts at the last T, matched case-insensitively, so yyyy-MM-ddTHH:mm:ss becomes
            // yyyy-MM-dd. With no T, or a T only at position 0, the string is returned unchanged.
            int lastIndexOfTimePart = dateTimeString.LastIndexOf("T", StringComparison.InvariantCultureIgnoreCase);
            if (lastIndexOfTimePart > 0)
            {
                return dateTimeString.Substring(0, lastIndexOfTimePart);
            }
            return dateTimeString;
        }

        private string BuildQuery(string tableName, List<TableColumn> tableColumns, int limit, int offset, List<FilterCondition> filterConditions, ValidTimeState validTimeState)
        {
            string tableNameSql = FormatTableName(tableName);
            string columnNamesSql = FormatTableColumnNames(tableColumns);
            string limitSql = FormatLimit(limit);
            string offsetSql = FormatOffset(offset);
            string whereClauseSql = FormatWhereClause(filterConditions);
            // In both paged formats {2} is the limit and {3} the offset, and the WHERE text takes
            // {4}.
            return String.Format(whereClauseSql.IsNullOrEmptyOrWhitespace() ? PredefinedSqlQueries.SelectFromTableFormat : PredefinedSqlQueries.SelectFromTableFormatWithWhere, columnNamesSql, tableNameSql, limitSql, offsetSql, whereClauseSql) + GetValidTimeStateOptions(validTimeState);
        }

        /// <summary>
        /// Joins the usable conditions with AND. Each one is the bracketed column, the operator and
        /// the value, concatenated with no spaces, e.g. DataAreaId, = and 'x' give
        /// [DataAreaId]='x'. Returns null for a null or empty list, and an empty string when every
        /// condition is dropped.
        /// </summary>
        private string FormatWhereClause(List<FilterCondition> filterConditions)
        {
            if (filterConditions.IsNullOrEmpty())
            {
                return null;
            }
            List<string> whereParts = new List<string>();
            foreach (var cond in filterConditions)
            {
                //Must have column name, operator and value
                if (!TrimBrackets(cond.ColumnName).IsNullOrEmptyOrWhitespace() && !cond.Operator.IsNullOrEmptyOrWhitespace() && !cond.ColumnValue.IsNullOrEmptyOrWhitespace())
                {
                    string columnName = EnsureBrackets(cond.ColumnName);
                    // ColumnValue is inserted as given, so any quotes it needs must already be in
                    // it.
                    whereParts.Add(columnName + cond.Operator + cond.ColumnValue);
                }
            }
            return String.Join(" AND ", whereParts);
        }

        private string FormatOffset(int? offset)
        {
            // Callers pass plain ints, so these methods never return null here, and 0 is written
            // as 0.
            return offset?.ToString();
        }

        private string FormatLimit(int? limit)
        {
            return limit?.ToString();
        }

        private string FormatTableColumnNames(List<TableColumn> tableColumns)
        {
            // Throws when the column list is null or empty.
            if (tableColumns == null || tableColumns.Count == 0)
            {
                throw new Exception("Query is missing columns specified!");
            }
            // Brackets are stripped and added again on each name, and the names are joined with
            // commas and no spaces. A null entry or a null name becomes [].
            var encBrackets = tableColumns.Select(c => TrimBrackets(c?.Name)).Select(EncloseWithBrackets);
            return string.Join(",", encBrackets);
        }

        private string FormatTableName(string tableName)
        {
            if (tableName.IsNullOrEmptyOrWhitespace())
            {
                throw new Exception("Please, specify Table to select data from!");
            }
            tableName = TrimBrackets(tableName);
            // Rejects a name that was only brackets, such as [], which is empty after trimming.
            if (tableName.Length < 1)
            {
                throw new Exception("Please, specify Table to select data from!");
            }
            return EncloseWithBrackets(tableName);
        }

        /// <summary>
        /// Removes '[' and ']'
        /// </summary>
        private string TrimBrackets(string value)
        {
            // TrimStart and TrimEnd remove every leading [ and every trailing ], so [[Name]]
            // becomes Name. Null stays null.
            return value?.TrimStart('[').TrimEnd(']');
        }

        private string EncloseWithBrackets(string value)
        {
            return "["+value+"]";
        }

        private string EnsureBrackets(string value)
        {
            // Leaves exactly one pair of brackets, whether or not the input already had some.
            value = TrimBrackets(value);
            value = EncloseWithBrackets(value);
            return value;
        }

    }
}
