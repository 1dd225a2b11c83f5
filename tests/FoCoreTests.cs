using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.ADONET.Core.Parsers;
using MELMETIX.AX7;
using MELMETIX.AX7.Core.Readers;
using MELMETIX.AX7.Core.Services;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;
using Xunit;

namespace MELMETIX.Tests
{
    /// <summary>
    /// The FO core (004's D365DataProvider over 002) against the loopback replacements of the FO data
    /// service and of sign-in, then the rules of 002 on their own.
    /// </summary>
    public class FoCoreTests
    {
        private static D365ConnectionDetails Details(string recIdBatchSize = "0", string secret = FoServers.Secret, string tenant = null)
        {
            var servers = FoServers.Instance;
            return new D365ConnectionDetails
            {
                Company = FoServers.Company,
                AosUri = servers.AosUri,
                AdResource = servers.Resource,
                AdTenant = tenant ?? servers.Tenant,
                AdClientAppId = FoServers.AppId,
                AdClientAppSecret = secret,
                AntServer = "localhost",
                RecIdBatchSize = recIdBatchSize
            };
        }

        private static List<object> Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[name]).ToList();
        }

        [Fact]
        public void ConnectSucceedsWithGoodDetailsAndFailsWithTheSignInMessage()
        {
            var connected = new D365DataProvider().Connect(Details());
            Assert.True(connected.IsSuccess, connected.ExceptionDetails);

            // ADAL's shared token cache is keyed by authority, resource and app id (not by secret), so
            // the wrong secret goes to another tenant to reach the token endpoint. The ping's reader
            // reports any failure as "no data"; a read shows the sign-in's message.
            var wrongSecret = Details(secret: "wrong-secret", tenant: FoServers.Instance.SignInUri + "/fabrikam.onmicrosoft.com");
            Assert.False(new D365DataProvider().Connect(wrongSecret).IsSuccess);
            var error = Assert.ThrowsAny<Exception>(() => new D365DataProvider(wrongSecret).GetData("DATAAREA", new List<TableColumn> { new TableColumn("ID") }, 1, 0, null, null));
            Assert.Contains("Invalid client secret is provided.", error.Message);
        }

        [Fact]
        public void ListsTablesAndColumns()
        {
            var provider = new D365DataProvider(Details());

            var tables = provider.GetAllTables();
            Assert.Equal(new[] { "CUSTTABLE", "DATAAREA", "HCMPOSITIONDETAIL" }, tables.Select(t => t.Name));
            var customers = provider.GetTableInfo("custtable");
            Assert.Equal("Main", customers.Group);
            Assert.True(customers.CreatedDateTime);
            Assert.False(customers.ModifiedBy);
            Assert.False(customers.IsValidTimeStateTable);
            Assert.Equal("AX7", customers.Release);
            Assert.True(provider.GetTableInfo("HCMPOSITIONDETAIL").IsValidTimeStateTable);
            Assert.Null(provider.GetTableInfo("NOSUCHTABLE"));

            var columns = provider.GetTableColumns("CUSTTABLE");
            Assert.Equal(new[] { "ACCOUNTNUM", "BLOCKED", "CREATEDDATETIME", "CREDITMAX", "DATAAREAID", "NAME", "RECID" }, columns.Select(c => c.Name));
            Assert.Equal(new[] { "System.String", "System.Int64", "System.DateTime", "System.Double", "System.String", "System.String", "System.Int64" }, columns.Select(c => c.Type));
            Assert.Equal(200, columns.Single(c => c.Name == "NAME").StringLength);
            Assert.Equal(typeof(string), Type.GetType(columns[0].Type));
        }

        [Fact]
        public void GetsQueryDataWithColumnsFilterAndValidTimeState()
        {
            var provider = new D365DataProvider(Details());
            DataTable Query(ValidTimeState validTimeState)
            {
                return provider.GetData(new D365Query
                {
                    TableName = "HCMPOSITIONDETAIL",
                    Columns = new List<TableColumn> { new TableColumn("POSITION"), new TableColumn("DESCRIPTION") },
                    WhereConditions = new List<FilterCondition> { FilterCondition.CreateConstFilterCondition("POSITION", "=", "'000001'") },
                    ValidTimeState = validTimeState
                });
            }

            var current = Query(new ValidTimeState { QueryType = "current" });
            Assert.Equal(new[] { "POSITION", "DESCRIPTION" }, current.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Senior accountant" }, Column(current, "DESCRIPTION"));
            Assert.Equal(new object[] { "Accountant" }, Column(Query(new ValidTimeState { QueryType = "asOf", AsOfDate = "2020-03-01T15:00:00" }), "DESCRIPTION"));
            Assert.Equal(new object[] { "Accountant", "Senior accountant" },
                Column(Query(new ValidTimeState { QueryType = "range", RangeFromDate = "2019-01-01", RangeToDate = "2021-06-30" }), "DESCRIPTION"));
            Assert.Equal(new object[] { "Accountant" },
                Column(Query(new ValidTimeState { QueryType = "range", RangeIsDateTime = true, RangeFromDate = "2020-12-31T23:00:00", RangeToDate = "2020-12-31T23:30:00" }), "DESCRIPTION"));
        }

        [Fact]
        public void GetsTableDataWithLimitOffsetFiltersAndTypes()
        {
            var provider = new D365DataProvider(Details());
            var columns = new List<TableColumn> { new TableColumn("ACCOUNTNUM"), new TableColumn("NAME"), new TableColumn("CREDITMAX"), new TableColumn("CREATEDDATETIME"), new TableColumn("BLOCKED") };
            var filters = new List<FilterCondition> { FilterCondition.CreateConstFilterCondition("[CREDITMAX]", ">", "100") };

            var table = provider.GetData("CUSTTABLE", columns, 2, 1, filters, null);

            Assert.Equal(new object[] { "US-002", "US-004" }, Column(table, "ACCOUNTNUM"));
            Assert.Equal("Café Müller & Söhne", table.Rows[0]["NAME"]);
            Assert.StartsWith("Sparrow Retail, the long-established", (string)table.Rows[1]["NAME"]);
            Assert.Equal(154, ((string)table.Rows[1]["NAME"]).Length);
            Assert.Equal(1250.25, table.Rows[0]["CREDITMAX"]);
            Assert.Equal(new DateTime(2019, 7, 1, 12, 0, 0), table.Rows[0]["CREATEDDATETIME"]);
            Assert.Equal(0L, table.Rows[0]["BLOCKED"]);

            // A valid-time-state table without settings reads its current rows.
            var positions = provider.GetData("HCMPOSITIONDETAIL", new List<TableColumn> { new TableColumn("DESCRIPTION") }, 10, 0, null, null);
            Assert.Equal(new object[] { "Senior accountant", "Buyer" }, Column(positions, "DESCRIPTION"));
        }

        [Fact]
        public void RecIdBatchesReturnTheSameRowsEachOnce()
        {
            DataTable Read(string recIdBatchSize)
            {
                return new D365DataProvider(Details(recIdBatchSize)).GetData(new D365Query
                {
                    TableName = "CUSTTABLE",
                    Columns = new List<TableColumn> { new TableColumn("ACCOUNTNUM"), new TableColumn("NAME") },
                    WhereConditions = new List<FilterCondition>()
                });
            }

            var single = Column(Read("0"), "ACCOUNTNUM");
            var batchedRead = Task.Run(() => Read("2"));
            Assert.True(batchedRead.Wait(TimeSpan.FromSeconds(60)), "the batched read did not end");
            var batched = Column(batchedRead.Result, "ACCOUNTNUM");
            Assert.Equal(new object[] { "US-001", "US-002", "US-003", "US-004", "US-005" }, single);
            Assert.Equal(single, batched);
        }

        [Fact]
        public void ConnectionReturnsTheRowsInTheOrderOfOrderByDescendingAndRefusesOr()
        {
            AX7Connection Connection() => new AX7Connection(new D365ConnectionStringBuilder().BuildConnectionString(Details()));
            var accounts = AdoNetCoreTests.FirstColumn(Connection(), "SELECT [ACCOUNTNUM],[NAME] FROM [CUSTTABLE] WHERE [BLOCKED] = 0 ORDER BY [NAME] DESC");
            Assert.Equal(new[] { "US-004", "US-001", "US-002" }, accounts);
            // the service ANDs its criteria, so an OR is refused rather than dropped
            var error = Assert.ThrowsAny<Exception>(() => AdoNetCoreTests.FirstColumn(Connection(), "SELECT [ACCOUNTNUM] FROM [CUSTTABLE] WHERE [BLOCKED] = 1 OR [NAME] = 'x'"));
            Assert.Contains("OR is not supported", error.InnerException?.Message ?? error.Message);
        }

        // A reply blob: one leading character the parser drops, the payload, gzip, base64.
        private static string Blob(Action<BinaryWriter> write)
        {
            var raw = new MemoryStream();
            raw.Write(new byte[] { 0xEF, 0xBB, 0xBF }, 0, 3);
            using (var writer = new BinaryWriter(raw, new UTF8Encoding(false), true))
            {
                write(writer);
            }
            var zipped = new MemoryStream();
            using (var gzip = new GZipStream(zipped, CompressionMode.Compress, true))
            {
                gzip.Write(raw.ToArray(), 0, (int)raw.Length);
            }
            return Convert.ToBase64String(zipped.ToArray());
        }

        [Fact]
        public void ResultParserReadsEachFormat()
        {
            // Fields: RECID (Int), NAME (String), CREDIT (Float), CREATED (DateTime); one row.
            string Data(int format)
            {
                return Blob(w =>
                {
                    w.Write(format);
                    w.Write("4");
                    foreach (var (code, name) in new[] { (0, "RECID"), (3, "NAME"), (1, "CREDIT"), (2, "CREATED") })
                    {
                        w.Write(code);
                        w.Write(name);
                        if (format == 102)
                        {
                            w.Write(name == "NAME" ? "60" : "0");
                        }
                    }
                    w.Write("5637144576");
                    if (format == 100)
                    {
                        w.Write(4);
                    }
                    else
                    {
                        w.Write("4");
                    }
                    w.Write("Acmé".ToCharArray());
                    w.Write("2.5");
                    w.Write("");
                });
            }

            foreach (var format in new[] { 100, 101, 102 })
            {
                Ax7DataServiceResultParser.Parse(Data(format), out ColumnMetadata[] fields, out List<object[]> rows);
                Assert.Equal(new[] { typeof(long), typeof(string), typeof(double), typeof(DateTime) }, fields.Select(f => f.Type));
                Assert.Equal(format == 102 ? 60 : 0, fields[1].StringLength);
                Assert.Equal(new object[] { 5637144576L, "Acmé", 2.5, DateTime.MinValue }, Assert.Single(rows));
            }

            string Tables(int format)
            {
                return Blob(w =>
                {
                    w.Write(format);
                    foreach (var item in new[] { "CUSTTABLE", "Main", "RegularTable" }.Concat(Enumerable.Repeat("True", 10)))
                    {
                        w.Write(item);
                    }
                    if (format != 100)
                    {
                        w.Write("False");
                    }
                });
            }

            Ax7DataServiceResultParser.ParseTableInfo(Tables(100), out var fields100, out var tables100);
            Assert.Equal(14, fields100.Length);
            Assert.Equal("AX7", Assert.Single(tables100)[13]);
            Ax7DataServiceResultParser.ParseTableInfo(Tables(101), out var fields101, out var tables101);
            Assert.Equal("IsValidTimeStateTable", fields101[14].Name);
            Assert.Equal(new object[] { "CUSTTABLE", "Main", "RegularTable", true, true, true, true, true, true, true, true, true, true, "AX7", false }, Assert.Single(tables101));

            var error = Assert.Throws<Exception>(() => Ax7DataServiceResultParser.Parse("1769129472987451236547892131654Table 'X' does not exist.", out _, out _));
            Assert.Equal("Table 'X' does not exist.", error.Message);
        }

        [Fact]
        public void MappersClampFilterDatesAndPageByRecId()
        {
            var settings = new AX7Settings(new Dictionary<string, string> { { "ValidTimeStateQueryType", "asOf" }, { "ValidTimeStateAsOfDate", "2020-01-31" } });
            var query = SqlSelectParser.Parse("SELECT [A],[B] FROM [T] WHERE [A] < '1850-06-01' AND [B] > '2200-01-01T10:00:00' AND C = '2020-01-31T10:00:00' AND D = 'x' LIMIT 5 OFFSET 3");
            ((ComplexCriteria)query.Where.Criteria).RightCriteria = new SimpleCriteria { LeftClause = "[E]", Operator = CriteriaOperator.Equal, RightClause = new DateTime(2200, 1, 31, 10, 0, 0) };

            var single = new Ax7DataServiceContractMapper().GetSelectClause(query, settings);
            Assert.Equal(new[] { "A LessThan 1900-01-01", "B GreaterThan 2154-12-31T00:00:00", "C Equal 2020-01-31T10:00:00", "E Equal 2154-12-31" },
                single.Where.Criteria.Select(c => $"{c.LeftClause} {c.Operator} {c.RightClause}"));
            Assert.Equal((5, 3), (single.Limit.Limit, single.Limit.Offset));
            Assert.Equal(("asOf", "2020-01-31"), (single.ValidTimeStateQueryType, single.ValidTimeStateAsOfDate));

            // Batches of 2 under LIMIT 5 ask for 2, 2 and 1 rows, each past the highest recid read so far.
            var batches = new Ax7SmartBatchDataServiceContractMapper(2);
            var page = SqlSelectParser.Parse("SELECT [A] FROM [T] LIMIT 5 OFFSET 3");
            var first = batches.GetSelectClause(page, settings);
            Assert.Equal(new[] { "A", "recid" }, first.Fields.Field.Select(f => f.Name));
            Assert.Equal(("recid", "GreaterThan", "0"), (first.Where.Criteria[0].LeftClause, first.Where.Criteria[0].Operator, first.Where.Criteria[0].RightClause));
            Assert.Equal((2, 3), (first.Limit.Limit, first.Limit.Offset));
            var data = new Ax7Data(new[] { new ColumnMetadata("A", typeof(string)) { OriginalIndex = 0 }, new ColumnMetadata("recid", typeof(long)) { OriginalIndex = 1 } });
            batches.GetMaxRecIdValue(data, new List<object[]> { new object[] { "a", 7L }, new object[] { "b", 9L } }, page);
            var second = batches.GetSelectClause(page, settings);
            Assert.Equal(("9", 2, 0), (second.Where.Criteria[0].RightClause, second.Limit.Limit, second.Limit.Offset));
            Assert.Equal(1, batches.GetSelectClause(page, settings).Limit.Limit);
            Assert.Null(batches.GetSelectClause(page, settings));
        }

        [Fact]
        public void CommandAppliesItsOptionsToACopyOfTheSettingsAndPicksTheReader()
        {
            using (var connection = new AX7Connection("company=usmf;AosUri=https://localhost:1;Recidbatchsize=2"))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT [A] FROM [T] WHERE [A]='x' (OPTIONS:ValidTimeStateQueryType=range;ValidTimeStateDateRangeFrom=2019-01-01;ValidTimeStateDateRangeTo=2019-12-31;)";
                using (var reader = command.ExecuteReader())
                {
                    Assert.IsType<AX7Reader>(reader);
                }
                var settings = command.CommandSettings;
                Assert.Equal(("range", "2019-01-01", "2019-12-31"), (settings.ValidTimeStateQueryType, settings.ValidTimeStateDateRangeFrom, settings.ValidTimeStateDateRangeTo));
                Assert.Equal(("usmf", "https://localhost:1", 2), (settings.Company, settings.AosUriString, settings.RecIdBatchSize));
                Assert.Null(connection.Ax7Settings.ValidTimeStateQueryType);

                command.CommandText = "SELECT * FROM [SYS].[TABLES]";
                using (var reader = command.ExecuteReader())
                {
                    Assert.IsType<Ax7SystemTablesOnlineReader>(reader);
                }
                Assert.Null(command.CommandSettings.ValidTimeStateQueryType);

                command.CommandText = "SELECT * FROM [SYS].[COLUMNS] WHERE TABLE_NAME = 'T'";
                using (var reader = command.ExecuteReader())
                {
                    Assert.IsType<Ax7SystemColumnsReader>(reader);
                }
            }
        }
    }
}
