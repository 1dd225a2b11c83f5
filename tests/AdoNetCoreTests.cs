/*
 * Exercises the shared data-access layer: the SQL SELECT parser, a command and reader built on the
 * base connection, turning object lists into DataTables, the retry helper and the collection
 * extensions. FirstColumn runs a query through any IDbConnection and collects column 0 as text,
 * and BcCoreTests reuses it. The nested TestConnection, TestCommand and TestReader form a minimal
 * chain: the connection creates the command, the base command passes its parsed request to the
 * reader, and the reader builds its table only when it is first asked for data. Each test builds
 * its own objects, so the tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MELMETIX.ADONET.Core;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;
using MELMETIX.ADONET.Core.Exceptions;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.ADONET.Core.Helpers.Retrier;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.ADONET.Core.Parsers;
using Xunit;

namespace MELMETIX.Tests
{
    public class AdoNetCoreTests
    {
        /// <summary>
        /// Opens the connection, runs the SQL and returns the first column of each row as text.
        /// </summary>
        public static List<string> FirstColumn(IDbConnection connection, string sql)
        {
            // The connection passed in is disposed here, so the caller gives up ownership and
            // cannot reuse it after the call; BcCoreTests builds a new connection for each call.
            using (connection)
            using (var command = connection.CreateCommand())
            {
                // The command is created while the connection is still closed, but the connection
                // must be open before ExecuteReader runs.
                connection.Open();
                command.CommandText = sql;
                var values = new List<string>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only column 0 is read, and it is read as a string; any other selected
                        // columns are ignored.
                        values.Add(reader.GetString(0));
                    }
                }
                return values;
            }
        }

        [Fact]
        public void ParserReadsTheStatementsTheDriversBuild()
        {
            // A dotted name splits into database and table. With no WHERE, ORDER or LIMIT, every
            // clause object still exists, holding null criteria, no order terms and a limit and
            // offset of 0.
            var tables = SqlSelectParser.Parse("SELECT * FROM SYS.TABLES");
            Assert.True(tables.Fields.IsSelectAll);
            Assert.Empty(tables.Fields);
            Assert.Equal("SYS", tables.From.Tables[0].DatabaseName);
            Assert.Equal("TABLES", tables.From.Tables[0].TableName);
            Assert.Null(tables.Where.Criteria);
            Assert.Empty(tables.Order.OrderTerms);
            Assert.Equal(0, tables.Limit.Limit);
            Assert.Equal(0, tables.Limit.Offset);

            // Brackets are stripped from names, and a doubled quote inside a string literal
            // becomes one quote, so 'O''Brien' yields O'Brien.
            var columns = SqlSelectParser.Parse("SELECT * FROM [SYS].[COLUMNS] WHERE TABLE_NAME = 'O''Brien'");
            Assert.Equal("COLUMNS", columns.From.Tables[0].TableName);
            var tableName = Assert.IsType<SimpleCriteria>(columns.Where.Criteria);
            Assert.Equal("TABLE_NAME", tableName.LeftClause);
            Assert.Equal(CriteriaOperator.Equal, tableName.Operator);
            Assert.Equal("O'Brien", tableName.RightClause);

            // With a single name there is no database part, so DatabaseName stays null.
            var ping = SqlSelectParser.Parse("SELECT * FROM [DATAAREA] LIMIT 1");
            Assert.Null(ping.From.Tables[0].DatabaseName);
            Assert.Equal("DATAAREA", ping.From.Tables[0].TableName);
            Assert.Equal(1, ping.Limit.Limit);

            // Bracketed field names keep their dots and spaces. A quoted value that contains AND
            // stays one value. Unquoted values such as the timestamp or usmf are kept as raw text.
            var data = SqlSelectParser.Parse("SELECT [1],[No.],[Posting Date] FROM [18] WHERE [No.]='A AND B' " +
                "AND [5]>=2024-03-05T14:07:09 AND [DATAAREAID]<>usmf AND [a]<1 AND [b]>2 AND [c]<=3 LIMIT 100 OFFSET 200");
            Assert.False(data.Fields.IsSelectAll);
            // Field names come back in the order they were selected, with their brackets removed.
            Assert.Equal(new[] {"1", "No.", "Posting Date"}, data.Fields.ConvertAll(f => f.Name));
            Assert.Equal("18", data.From.Tables[0].TableName);
            Assert.Equal(100, data.Limit.Limit);
            Assert.Equal(200, data.Limit.Offset);

            // A AND B AND C nests to the left, so the conditions come back in order by walking left.
            var conditions = new List<SimpleCriteria>();
            var criteria = data.Where.Criteria;
            while (criteria is ComplexCriteria and)
            {
                Assert.Equal(ComplexCriteriaOperator.And, and.Operator);
                // Each right operand is inserted at the front, which rebuilds source order. For a
                // AND b AND c, the root's right side is c, its left node's right side is b, and
                // the final left leaf is a.
                conditions.Insert(0, Assert.IsType<SimpleCriteria>(and.RightCriteria));
                criteria = and.LeftCriteria;
            }
            conditions.Insert(0, Assert.IsType<SimpleCriteria>(criteria));
            Assert.Equal(new[] {"No.", "5", "DATAAREAID", "a", "b", "c"}, conditions.ConvertAll(c => c.LeftClause));
            // Right clauses are compared as objects. Every one comes back as a string, numbers
            // included, so 1, 2 and 3 arrive as the text "1", "2" and "3".
            Assert.Equal(new object[] {"A AND B", "2024-03-05T14:07:09", "usmf", "1", "2", "3"},
                conditions.ConvertAll(c => c.RightClause));
            Assert.Equal(new[]
            {
                CriteriaOperator.Equal, CriteriaOperator.GreaterThanOrEqual, CriteriaOperator.NotEqual,
                CriteriaOperator.LessThan, CriteriaOperator.GreaterThan, CriteriaOperator.LessThanOrEqual
            }, conditions.Select(c => c.Operator).ToArray());

            // AND binds tighter than OR; NOT keeps its one condition on the right; parentheses set HasBraces.
            var grouped = SqlSelectParser.Parse("SELECT [a] FROM [T] WHERE [a]=1 or NOT [b] LIKE 'x*' AND ([c]=2 OR [d]=3) " +
                "ORDER BY [a] DESC, b asc, [c] LIMIT 5");
            // The root is OR because AND binds tighter, so the tree reads [a]=1 OR (NOT … AND
            // (…)).
            var or = Assert.IsType<ComplexCriteria>(grouped.Where.Criteria);
            Assert.Equal(ComplexCriteriaOperator.Or, or.Operator);
            Assert.Equal("a", Assert.IsType<SimpleCriteria>(or.LeftCriteria).LeftClause);
            var andNode = Assert.IsType<ComplexCriteria>(or.RightCriteria);
            var not = Assert.IsType<ComplexCriteria>(andNode.LeftCriteria);
            // The tuple checks three things at once: the AND operator, the NOT operator and the
            // null left side of the NOT node.
            Assert.Equal((ComplexCriteriaOperator.And, ComplexCriteriaOperator.Not, null), (andNode.Operator, not.Operator, not.LeftCriteria));
            var like = Assert.IsType<SimpleCriteria>(not.RightCriteria);
            // The LIKE pattern keeps its * exactly as written.
            Assert.Equal(("b", CriteriaOperator.Like, (object)"x*"), (like.LeftClause, like.Operator, like.RightClause));
            var braces = Assert.IsType<ComplexCriteria>(andNode.RightCriteria);
            // Only the parenthesised OR carries HasBraces. The root OR comes from precedence alone
            // and does not.
            Assert.Equal((ComplexCriteriaOperator.Or, true, false), (braces.Operator, braces.HasBraces, or.HasBraces));
            Assert.Equal("3", Assert.IsType<SimpleCriteria>(braces.RightCriteria).RightClause);
            // Direction words match regardless of case (DESC, asc), and a term with no direction
            // defaults to Ascending.
            Assert.Equal(new[] {"a Descending", "b Ascending", "c Ascending"},
                grouped.Order.OrderTerms.ConvertAll(t => $"{t.TermName} {t.OrderType}"));
            Assert.Equal(5, grouped.Limit.Limit);
        }

        /// <summary>
        /// Each input breaks a different step: an empty string, a missing field list, a trailing
        /// comma, an unclosed bracket or string, a missing operator or value, a non-numeric LIMIT,
        /// an empty WHERE, an unbalanced parenthesis, and ORDER without BY.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("SELECT")]
        [InlineData("SELECT FROM [18]")]
        [InlineData("SELECT [1], FROM [18]")]
        [InlineData("SELECT * FROM [18")]
        [InlineData("SELECT * FROM [18] WHERE [1]='open")]
        [InlineData("SELECT * FROM [18] WHERE [1] 'x'")]
        [InlineData("SELECT * FROM [18] WHERE [1]=")]
        [InlineData("SELECT * FROM [18] LIMIT ten")]
        [InlineData("SELECT * FROM [18] WHERE")]
        [InlineData("SELECT * FROM [18] WHERE ([1]=2")]
        [InlineData("SELECT * FROM [18] ORDER [1]")]
        public void ParserRejectsMalformedSql(string sql)
        {
            var error = Assert.Throws<SqlParseException>(() => SqlSelectParser.Parse(sql));
            // Only the shared message prefix is checked, so the wording after "expected" may
            // differ from case to case.
            Assert.StartsWith("Malformed SQL: expected", error.Message);
        }

        /// <summary>
        /// This reader gets its table from LoadResult, and Loads counts how many times the base
        /// class asks for it.
        /// </summary>
        private class TestReader : DataTableReader<TestConnection>
        {
            public int Loads;

            public TestReader(DataTableRequest request, TestConnection connection) : base(request, connection)
            {
            }

            /// <summary>
            /// Builds an empty table shaped by the request's parsed query, then fills it with two
            /// column-metadata rows. The second row's name is the connection's company setting,
            /// which ties the output to the connection string.
            /// </summary>
            protected override DataTableResult LoadResult()
            {
                Loads++;
                var table = DataTableCreator.CreateFromQueryLight(Request.Query);
                // MetadataConverter turns each ColumnMetadata into one row with Name, Type and
                // StringLength, as the command test reads back.
                table.Load(new MetadataConverter(new[]
                {
                    new ColumnMetadata("ACCOUNTNUM", typeof(string)) {StringLength = 20},
                    new ColumnMetadata(Connection.Company, typeof(long))
                }));
                return table.ToDataTableResult();
            }
        }

        /// <summary>
        /// Only the reader factory is supplied here; the base command turns CommandText into the
        /// request.
        /// </summary>
        private class TestCommand : DataTableCommand<TestConnection>
        {
            protected override IDataReader ExecuteReader(DataTableRequest request)
            {
                return new TestReader(request, Connection);
            }
        }

        private class TestConnection : BaseConnection<TestCommand>
        {
            public TestConnection(string connectionString) : base(connectionString)
            {
            }

            /// <summary>
            /// The connection string spells the key Company, yet this lookup uses company and the
            /// test gets usmf back, so settings keys match regardless of case.
            /// </summary>
            public string Company => Settings["company"];
        }

        [Fact]
        public void CommandParsesItsTextAndTheReaderReadsTheLoadedTable()
        {
            using (var connection = new TestConnection("Company=usmf; AosUri=https://localhost/;"))
            {
                connection.Open();
                Assert.Equal(ConnectionState.Open, connection.State);
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM [SYS].[COLUMNS] WHERE TABLE_NAME = 'CUSTTABLE'";
                    using (var reader = (TestReader) command.ExecuteReader())
                    {
                        Assert.Equal("CUSTTABLE", ((SimpleCriteria) reader.Request.Query.Where.Criteria).RightClause);
                        Assert.Same(connection, reader.Connection);
                        // ExecuteReader only constructs the reader. Nothing has been loaded yet,
                        // so Loads is still 0.
                        Assert.Equal(0, reader.Loads);

                        // The first of HasRows, Metadata or Read triggers the load, and later
                        // calls reuse it, so Loads ends at 1.
                        Assert.True(reader.HasRows);
                        Assert.Equal(new[] {"Name", "Type", "StringLength"}, reader.Metadata.Select(m => m.Name));
                        Assert.True(reader.Read());
                        Assert.Equal("ACCOUNTNUM", reader.GetString(0));
                        // Column 2 holds the StringLength of 20 given for ACCOUNTNUM, read back as
                        // an integer.
                        Assert.Equal(20, reader.GetInt32(2));
                        Assert.True(reader.Read());
                        Assert.Equal("usmf", reader.GetString(0));
                        // The Type column holds a type name as text, and Type.GetType resolves it
                        // back to long.
                        Assert.Equal(typeof(long), Type.GetType(reader.GetString(1)));
                        Assert.False(reader.Read());
                        Assert.Equal(1, reader.Loads);
                    }
                }
            }
        }

        /// <summary>
        /// The properties cover a value type, a reference type, a nullable int and a class that the
        /// resolver stores as text.
        /// </summary>
        private class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int? Size { get; set; }
            public Version Version { get; set; }
        }

        [Fact]
        public void ObjectPropertiesBecomeColumnsAndRows()
        {
            var items = new List<Item>
            {
                new Item {Id = 1, Name = "Customer", Size = 5, Version = new Version(1, 2)},
                new Item {Id = 2}
            };
            var resolver = DefaultComplexTypeResolver.Instance;
            // The column and row generators share one resolver, so each property's column type and
            // cell value are decided the same way.
            var strategy = new DataTableInitializationStrategy(new GenerateColumnsFromObjectProperties(resolver),
                new GenerateRowsFromObjectProperties(resolver));

            var all = new GetColumnsGetRowsConverter(items, strategy).GetDataTable(null);
            // The nullable int becomes an int column, and Version becomes a string column holding
            // its text form, which is why row 0 shows 1.2.
            Assert.Equal(new[] {typeof(int), typeof(string), typeof(int), typeof(string)},
                new[] {all.Columns["Id"].DataType, all.Columns["Name"].DataType, all.Columns["Size"].DataType, all.Columns["Version"].DataType});
            Assert.Equal(2, all.Rows.Count);
            Assert.Equal(new object[] {1, "Customer", 5, "1.2"}, all.Rows[0].ItemArray);
            // Unset nullable and reference properties become DBNull.Value in the row.
            Assert.Equal(new object[] {2, DBNull.Value, DBNull.Value, DBNull.Value}, all.Rows[1].ItemArray);

            // The SELECT list narrows the columns and matches names regardless of case (NAME, id).
            // The result keeps the property spelling and the property order, Id then Name, not the
            // query order.
            var creator = DataTableCreator.CreateFromQueryLight(SqlSelectParser.Parse("SELECT [NAME],[id] FROM SYS.TABLES"));
            creator.Load(new GetColumnsGetRowsConverter(items, strategy));
            var selected = creator.ToDataTableResult().Table;
            Assert.Equal(new[] {"Id", "Name"}, new[] {selected.Columns[0].ColumnName, selected.Columns[1].ColumnName});
            Assert.Equal(2, selected.Columns.Count);

            // A null row strategy yields all four columns and no rows, even though the list holds
            // one item.
            var columnsOnly = new GetColumnsGetRowsConverter(new List<Item> {new Item()},
                new DataTableInitializationStrategy(new GenerateColumnsFromObjectProperties(resolver), null)).GetDataTable(null);
            Assert.Equal(4, columnsOnly.Columns.Count);
            Assert.Equal(0, columnsOnly.Rows.Count);
        }

        [Fact]
        public void RetrierRetriesOnlyWhileThePredicateHoldsAndUpToTheMaximum()
        {
            var calls = 0;
            // Backoff starts at 1 ms and is capped at 2 ms, which keeps the retries quick; three
            // tries are allowed in total.
            var retryable = new RetryableCall<int>()
                .RetryIfException(ex => ex is TimeoutException)
                .WithBackoff(BackoffStrategies.Exponential(TimeSpan.FromMilliseconds(1), TimeSpan.FromMilliseconds(2)))
                .WithMaxNumberOfTries(3);

            Assert.Equal(42, retryable.ExecuteAsync(async () =>
            {
                // Calls 1 and 2 fail and call 3 succeeds, which is the last try allowed.
                if (++calls < 3)
                    throw new TimeoutException();
                return 42;
            }).Result);
            Assert.Equal(3, calls);

            calls = 0;
            // .Result wraps the failure in an AggregateException. Its first inner exception comes
            // from the third try.
            var last = Assert.Throws<AggregateException>(() => retryable.ExecuteAsync(async () =>
            {
                calls++;
                throw new TimeoutException("try " + calls);
            }).Result);
            Assert.Equal(3, calls);
            Assert.Equal("try 3", Assert.IsType<TimeoutException>(last.InnerExceptions[0]).Message);

            calls = 0;
            // The predicate does not accept InvalidOperationException, so it surfaces after one
            // call with no retry.
            var rejected = Assert.Throws<AggregateException>(() => retryable.ExecuteAsync(async () =>
            {
                calls++;
                throw new InvalidOperationException();
            }).Result);
            Assert.Equal(1, calls);
            Assert.IsType<InvalidOperationException>(rejected.InnerExceptions[0]);

            var backoff = BackoffStrategies.Exponential(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5));
            // The delay doubles from 1 s with each try (1, 2, 4) until it reaches the 5 s cap, so
            // tries 4 and 5 both wait 5 s.
            Assert.Equal(new[] {1.0, 2, 4, 5, 5}, new[] {1, 2, 3, 4, 5}.Select(n => backoff.GetDelay(n).TotalSeconds));
        }

        private class Cloneable : ICloneable
        {
            public string Name;

            /// <summary>
            /// Clone copies Name into a new object, which lets the test tell copies from originals.
            /// </summary>
            public object Clone() => new Cloneable {Name = Name};
        }

        [Fact]
        public void CollectionExtensionsCopySetAndTestForEmpty()
        {
            // IsNullOrEmpty is an extension method, so it can be called on a null reference, and
            // it returns true.
            Assert.True(((List<int>) null).IsNullOrEmpty());
            Assert.True(new ColumnMetadata[0].IsNullOrEmpty());
            Assert.False(new List<int> {0}.IsNullOrEmpty());

            var counts = new Dictionary<string, int>();
            // AddOrSet overwrites an existing key where Add would throw, so the second call leaves
            // 2.
            counts.AddOrSet("a", 1);
            counts.AddOrSet("a", 2);
            Assert.Equal(2, counts["a"]);

            var original = new List<Cloneable> {new Cloneable {Name = "x"}, null};
            // Each element is copied through its own Clone, so the items are new objects, while
            // null entries stay null.
            var copy = new List<Cloneable>(original.Clone());
            Assert.NotSame(original[0], copy[0]);
            Assert.Equal("x", copy[0].Name);
            Assert.Null(copy[1]);
        }
    }
}
