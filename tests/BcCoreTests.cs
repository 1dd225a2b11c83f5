/*
 * Runs the service's data provider and ADO.NET connection against the server that BcServer exposes
 * on loopback; its key, company, tenant and user fill every connection. Details builds the
 * connection details and lets a test vary the batch size and key. Columns turns names into column
 * lists, and Numbers reads back the No. column of a result. The tests cover login, table and
 * column discovery, filtered and paged reads, batching, each filter operator, SQL through the
 * connection, equality of details, and type and text conversion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;
using Xunit;

namespace MELMETIX.Tests
{
    /// <summary>
    /// The BC core (001) through D365BCDataProvider, as the connection manager and the source
    /// component use it, against the BC service replacement on loopback.
    /// </summary>
    public class BcCoreTests
    {
        /// <summary>
        /// The batch size is passed as text. The default "0" is the single-request case that the
        /// batching test compares with "2".
        /// </summary>
        private static D365BCConnectionDetails Details(string recIdBatchSize = "0", string key = BcServer.Key)
        {
            return new D365BCConnectionDetails
            {
                Company = BcServer.Company,
                AosUri = BcServer.Instance.AosUri,
                Username = BcServer.User,
                Password = key,
                Tenant = BcServer.Tenant,
                RecIdBatchSize = recIdBatchSize,
                MELMETIXServer = "127.0.0.1"
            };
        }

        private static List<TableColumn> Columns(params string[] names)
        {
            return names.Select(n => new TableColumn(n)).ToList();
        }

        private static string[] Numbers(DataTable table)
        {
            // The cast assumes every result includes No. as a text column.
            return table.Rows.Cast<DataRow>().Select(r => (string)r["No."]).ToArray();
        }

        [Fact]
        public void ConnectSucceedsWithTheKeyAndFailsWithAWrongOne()
        {
            var provider = new D365BCDataProvider();

            // Connect reports a refusal through IsSuccess, while a provider built with a wrong key
            // throws from GetAllTables. The 401 may sit on the exception or on its inner one.
            Assert.True(provider.Connect(Details()).IsSuccess);

            var refused = provider.Connect(Details(key: "wrong"));
            Assert.False(refused.IsSuccess);
            var error = Assert.ThrowsAny<Exception>(() => new D365BCDataProvider(Details(key: "wrong")).GetAllTables());
            Assert.Contains("401", error.InnerException?.Message ?? error.Message);
        }

        [Fact]
        public void GetAllTablesAndGetTableColumnsDescribeTheService()
        {
            var provider = new D365BCDataProvider(Details());

            var tables = provider.GetAllTables();
            // Each table carries a numeric ID, and the SQL path uses these IDs: [18] below is
            // Customer.
            Assert.Equal(new[] { "Company:2000000006", "Customer:18" }, tables.Select(t => t.Name + ":" + t.ID));

            var columns = provider.GetTableColumns("Customer");
            // The names come back in alphabetical order. No. has field ID 1 but is not first, so
            // the order does not follow field IDs.
            Assert.Equal(new[] { "Blocked", "City", "Credit Limit (LCY)", "Last Date Modified", "Name", "No.", "Priority", "Privacy Blocked" },
                columns.Select(c => c.Name));
            var no = columns.Single(c => c.Name == "No.");
            // Type is a .NET type name as text, given together with the field's text length and
            // field ID.
            Assert.Equal(("System.String", 20, 1), (no.Type, no.StringLength, no.Id));
            Assert.Equal("System.Double", columns.Single(c => c.Name == "Credit Limit (LCY)").Type);
            Assert.Equal("System.DateTime", columns.Single(c => c.Name == "Last Date Modified").Type);
            Assert.Equal("System.Boolean", columns.Single(c => c.Name == "Privacy Blocked").Type);
            Assert.Equal("System.Int32", columns.Single(c => c.Name == "Priority").Type);
        }

        [Fact]
        public void GetDataOfAQueryReadsTheChosenColumnsOfTheFilteredRows()
        {
            var query = new D365BCQuery
            {
                TableName = "Customer",
                Columns = Columns("No.", "Credit Limit (LCY)", "Last Date Modified"),
                WhereConditions = new List<FilterCondition> { FilterCondition.CreateConstFilterCondition("City", "=", "Atlanta") }
            };

            var table = new D365BCDataProvider(Details()).GetData(query);

            Assert.Equal(new[] { "No.", "Credit Limit (LCY)", "Last Date Modified" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Only the Atlanta rows return, and their values arrive typed, as a double and a
            // DateTime rather than text.
            Assert.Equal(new[] { "10000", "40000" }, Numbers(table));
            Assert.Equal(7500.25, table.Rows[1]["Credit Limit (LCY)"]);
            Assert.Equal(new DateTime(2024, 1, 15), table.Rows[0]["Last Date Modified"]);
        }

        [Fact]
        public void GetDataOfATableTakesLimitOffsetAndFilters()
        {
            var columns = Columns("No.", "Priority");
            var filters = new List<FilterCondition> { FilterCondition.CreateConstFilterCondition("Priority", ">=", "1") };

            // The arguments after the columns are limit 2 and offset 1. After the priority filter,
            // the first matching row is skipped and the next two are returned.
            var table = new D365BCDataProvider(Details()).GetData("Customer", columns, 2, 1, filters);

            Assert.Equal(new[] { "20000", "40000" }, Numbers(table));
            Assert.Equal(3, table.Rows[1]["Priority"]);
            // the names are turned into field ids on copies: the caller's columns and filters keep theirs
            Assert.Equal(new[] { "No.", "Priority" }, columns.Select(c => c.Name));
            Assert.Equal("Priority", filters[0].ColumnName);
        }

        [Fact]
        public void BatchesReturnTheSameRowsAsOneRequest()
        {
            // The column * selects every field, which is eight for Customer.
            var all = new D365BCQuery { TableName = "Customer", Columns = Columns("*"), WhereConditions = new List<FilterCondition>() };
            var single = new D365BCDataProvider(Details("0"));
            var batched = new D365BCDataProvider(Details("2"));

            Assert.Equal(new[] { "10000", "20000", "30000", "40000", "50000" }, Numbers(single.GetData(all)));
            // A batch size of 2 splits the read into several requests but yields the same rows in
            // the same order.
            Assert.Equal(Numbers(single.GetData(all)), Numbers(batched.GetData(all)));
            Assert.Equal(8, batched.GetData(all).Columns.Count);

            // LIMIT 3 OFFSET 1 in batches of 2: rows 1-2, then a last batch shrunk to one row
            var window = Numbers(batched.GetData("Customer", Columns("No."), 3, 1, new List<FilterCondition>()));
            Assert.Equal(new[] { "20000", "30000", "40000" }, window);
            Assert.Equal(window, Numbers(single.GetData("Customer", Columns("No."), 3, 1, new List<FilterCondition>())));
        }

        [Fact]
        public void FiltersOfEachOperatorReachTheServiceAsFieldIdConditions()
        {
            var provider = new D365BCDataProvider(Details());
            // A limit and offset of 0 read every matching row, as the <> case returning four of
            // the five rows shows.
            string[] Where(string column, string @operator, string value) =>
                Numbers(provider.GetData("Customer", Columns("No."), 0, 0,
                    new List<FilterCondition> { FilterCondition.CreateConstFilterCondition(column, @operator, value) }));

            Assert.Equal(new[] { "20000" }, Where("Blocked", "=", "Ship"));
            // The column name may be bracketed; it still maps to the same field.
            Assert.Equal(new[] { "10000", "30000", "40000", "50000" }, Where("[No.]", "<>", "20000"));
            Assert.Equal(new[] { "30000", "50000" }, Where("Credit Limit (LCY)", ">", "7500.25"));
            // Dates are given as ISO text, with a time part or, in the <= case, without one.
            Assert.Equal(new[] { "10000", "20000", "40000" }, Where("Last Date Modified", ">=", "2024-01-01T00:00:00"));
            Assert.Equal(new[] { "30000" }, Where("Priority", "<", "1"));
            Assert.Equal(new[] { "30000", "50000" }, Where("Last Date Modified", "<=", "2023-11-03"));
            Assert.Equal(new[] { "30000" }, Where("Privacy Blocked", "=", "true"));

            // An unknown column fails, and the message names it.
            var error = Assert.ThrowsAny<Exception>(() => Where("Country", "=", "US"));
            Assert.Contains("Country", error.Message);
        }

        [Fact]
        public void ConnectionReturnsOnlyTheRowsALikeWithAWildcardMatches()
        {
            // The table and columns are given by ID. The LIKE pattern uses * as its wildcard and
            // keeps only the matching rows.
            var numbers = AdoNetCoreTests.FirstColumn(new D365BCConnection(D365BCConnectionDetails.BuildConnectionString(Details())),
                "SELECT [1],[2] FROM [18] WHERE [2] LIKE 'A*'");
            Assert.Equal(new[] { "10000", "40000" }, numbers);
        }

        [Fact]
        public void ConnectionSendsEachAndJoinedConditionWholeAndRefusesOr()
        {
            D365BCConnection Connection() => new D365BCConnection(D365BCConnectionDetails.BuildConnectionString(Details()));
            // A parenthesised condition and a value containing the word and both reach the service
            // as whole conditions.
            Assert.Equal(new[] { "10000", "40000" }, AdoNetCoreTests.FirstColumn(Connection(), "SELECT [1] FROM [18] WHERE ([7] = 'Atlanta') AND [2] <> 'Salt and Pepper'"));
            // A query with OR fails outright rather than being read; the message may be wrapped in
            // an inner exception.
            var error = Assert.ThrowsAny<Exception>(() => AdoNetCoreTests.FirstColumn(Connection(), "SELECT [1] FROM [18] WHERE [7] = 'Atlanta' OR [7] = 'Miami'"));
            Assert.Contains("OR is not supported", error.InnerException?.Message ?? error.Message);
        }

        [Fact]
        public void DetailsThatDifferOnlyInTheBatchSizeAreNotEqual()
        {
            // Details compare by value, and the batch size is part of that comparison.
            Assert.Equal(Details("2"), Details("2"));
            Assert.NotEqual(Details("0"), Details("2"));
        }

        [Fact]
        public void ServiceTypesMapToColumnTypesAndTextConvertsInvariantly()
        {
            Assert.Equal(typeof(int), D365BCTypeResolver.ConvertD365BCDataTypeToTableType("Integer"));
            Assert.Equal(typeof(long), D365BCTypeResolver.ConvertD365BCDataTypeToTableType("BigInteger"));
            Assert.Equal(typeof(double), D365BCTypeResolver.ConvertD365BCDataTypeToTableType("Decimal"));
            // Type names are matched after trimming and regardless of case.
            Assert.Equal(typeof(DateTime), D365BCTypeResolver.ConvertD365BCDataTypeToTableType(" date "));
            Assert.Equal(typeof(bool), D365BCTypeResolver.ConvertD365BCDataTypeToTableType("BOOLEAN"));
            // Option and Media both map to string.
            Assert.Equal(typeof(string), D365BCTypeResolver.ConvertD365BCDataTypeToTableType("Option"));
            Assert.Equal(typeof(string), D365BCTypeResolver.ConvertD365BCDataTypeToTableType("Media"));

            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, where the comma is the decimal mark, To still reads 1500.5 as one
            // thousand five hundred and a half and parses the ISO date. That shows the conversion
            // does not follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1500.5, "1500.5".To(typeof(double)));
                Assert.Equal(new DateTime(2024, 3, 1), "2024-03-01".To(typeof(DateTime)));
            }
            finally
            {
                // The culture is restored so that later code on this thread is not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // Empty text converts to 0 for int.
            Assert.Equal(0, "".To(typeof(int)));
            Assert.Equal(true, "true".To(typeof(bool)));
            // Strings are returned as they are, whitespace included.
            Assert.Equal(" ", " ".To(typeof(string)));
        }
    }
}
