using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MELMETIX.ExampleHost;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Newtonsoft.Json.Linq;
using Xunit;
using BC = MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using FO = MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.Tests
{
    /// <summary>
    /// The source components (005, 009) in a data flow as the example host runs it, over the
    /// connection managers (003, 008) and the loopback replacements; then the output-column rules.
    /// </summary>
    public class SsisFlowTests
    {
        /// <summary>
        /// The connection properties that reach the replacement servers.
        /// </summary>
        internal static JObject Connection(string kind)
        {
            // Any kind other than "fo" gets the BC connection.
            if (kind == "fo")
            {
                var servers = FoServers.Instance;
                return new JObject
                {
                    { "Company", FoServers.Company }, { "AosUri", servers.AosUri }, { "AdResource", servers.Resource }, { "AdTenant", servers.Tenant },
                    { "AdClientAppId", FoServers.AppId }, { "AdClientAppSecret", FoServers.Secret }, { "AntServer", "localhost" }, { "RecIdBatchSize", "0" }
                };
            }
            var server = BcServer.Instance;
            return new JObject
            {
                { "Company", BcServer.Company }, { "AosUri", server.AosUri }, { "Username", BcServer.User }, { "Password", BcServer.Key },
                { "Tenant", BcServer.Tenant }, { "RecIdBatchSize", "0" }, { "MELMETIXServer", "localhost" }
            };
        }

        /// <summary>
        /// Host settings for one kind: the side's table, columns and filters and the variables.
        /// </summary>
        internal static JObject Settings(string kind, JObject side, JObject variables = null, JObject connection = null)
        {
            // The connection is stored inside the side itself, so the same object passed to Run
            // carries it.
            side["connection"] = connection ?? Connection(kind);
            return new JObject { { "variables", variables ?? new JObject() }, { kind, side } };
        }

        internal static JObject Side(string table, params string[] columns)
        {
            return new JObject { { "table", table }, { "columns", new JArray(columns) }, { "filters", new JArray() } };
        }

        internal static PipelineBuffer Run(Package package, JObject side)
        {
            // The query is rebuilt from the side on each call, so changes to the side show up on
            // the next Run.
            Host.SetQuery(package, Host.BuildQuery(package, side));
            var buffer = Host.RunDataFlow(package);
            // The buffer must have reached end of rowset, so every row was delivered.
            Assert.True(buffer.EndOfRowset);
            return buffer;
        }

        internal static object[] Column(PipelineBuffer buffer, int column)
        {
            return Enumerable.Range(0, buffer.RowCount).Select(r => buffer.GetValue(r, column)).ToArray();
        }

        private static object[] Row(PipelineBuffer buffer, int row)
        {
            return Enumerable.Range(0, buffer.ColumnCount).Select(c => buffer.GetValue(row, c)).ToArray();
        }

        private static string[] OutputNames(Package package)
        {
            return package.MetaData.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToArray();
        }

        private static JObject Filter(string column, string @operator, string value = null, string variable = null)
        {
            return variable == null
                ? new JObject { { "column", column }, { "operator", @operator }, { "value", value } }
                : new JObject { { "column", column }, { "operator", @operator }, { "variable", variable } };
        }

        [Fact]
        public void FoDataFlowReadsTheChosenColumnsOfRowsPassingConstantAndVariableFilters()
        {
            var side = Side("CUSTTABLE", "ACCOUNTNUM", "NAME", "CREDITMAX");
            side["filters"] = new JArray(Filter("BLOCKED", "=", "0"), Filter("ACCOUNTNUM", ">=", variable: "User::MinAccount"));
            var package = Host.CreatePackage(Settings("fo", side, new JObject { { "User::MinAccount", "US-002" } }), "fo");

            var buffer = Run(package, side);

            // Output columns come back sorted by name, not in the order asked for. Column indexes
            // below follow this order.
            Assert.Equal(new[] { "ACCOUNTNUM", "CREDITMAX", "NAME" }, OutputNames(package));
            // The variable filter is resolved from the host variables. Only rows passing both
            // filters arrive.
            Assert.Equal(new object[] { "US-002", "US-004" }, Column(buffer, 0));
            // Non-ASCII characters and the double value arrive unchanged.
            Assert.Equal(new object[] { "US-002", 1250.25, "Café Müller & Söhne" }, Row(buffer, 0));
            // The long name in the second row arrives whole, at 154 characters.
            Assert.Equal(154, ((string)buffer.GetValue(1, 2)).Length);
        }

        [Fact]
        public void FoDataFlowAppliesValidTimeStateWithVariableDatesInInvariantForm()
        {
            var side = Side("HCMPOSITIONDETAIL", "DESCRIPTION");
            side["filters"] = new JArray(Filter("POSITION", "=", "'000001'"));
            side["validTimeState"] = JObject.FromObject(new FO.ValidTimeState { QueryType = "asOf", AsOfIsDateTime = true, AsOfIsVariable = true, AsOfVariableQualifiedName = "User::AsOf" });
            // The as-of variable is a DateTime, while the range end is a string.
            var variables = new JObject { { "User::AsOf", new DateTime(2020, 3, 1, 15, 0, 0) }, { "User::To", "2021-06-30" } };
            var package = Host.CreatePackage(Settings("fo", side, variables), "fo");
            var culture = Thread.CurrentThread.CurrentCulture;
            // th-TH uses the Buddhist calendar by default. A date formatted with the current
            // culture would carry a different year, so these rows match only if variable dates are
            // written in invariant form.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Assert.Equal(new object[] { "Accountant" }, Column(Run(package, side), 0));

                // This is a range with a constant start and a variable end. Both rows fall inside
                // it.
                side["validTimeState"] = JObject.FromObject(new FO.ValidTimeState { QueryType = "range", RangeFromDate = "2019-01-01", RangeToIsVariable = true, RangeToVariableQualifiedName = "User::To" });
                Assert.Equal(new object[] { "Accountant", "Senior accountant" }, Column(Run(package, side), 0));
            }
            finally
            {
                // Restore the culture so later tests on this thread are unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FoOutputColumnsAreAddedRetypedAndRemovedToMatchTheQuery()
        {
            var output = new ComponentMetaData100().OutputCollection.New();
            IDTSOutputColumn100 Find(string name) => output.OutputColumnCollection.Cast<IDTSOutputColumn100>().SingleOrDefault(c => c.Name == name);
            (DataType, int, int, int) Shape(string name)
            {
                var column = Find(name);
                var external = output.ExternalMetadataColumnCollection.FindObjectByID(column.ExternalMetadataColumnID);
                // Each output column must agree with its external metadata column in name and
                // shape.
                Assert.Equal((name, column.DataType, column.Length, column.Precision, column.Scale), (external.Name, external.DataType, external.Length, external.Precision, external.Scale));
                return (column.DataType, column.Length, column.Precision, column.Scale);
            }

            D365FODataReader.CreateColumnsFromDataTable(output, null, new List<FO.TableColumn>
            {
                new FO.TableColumn("NAME", "System.String", 60), new FO.TableColumn("CREDITMAX", "System.Double", 0), new FO.TableColumn("AMOUNT", "System.Decimal", 0)
            });
            Assert.Equal((DataType.DT_WSTR, 60, 0, 0), Shape("NAME"));
            Assert.Equal((DataType.DT_R8, 0, 0, 0), Shape("CREDITMAX"));
            // A decimal with no given size becomes numeric with precision 38 and scale 6.
            Assert.Equal((DataType.DT_NUMERIC, 0, 38, 6), Shape("AMOUNT"));
            // These IDs are taken before the second call to check what is kept and what is
            // removed.
            var nameId = Find("NAME").ID;
            var creditExternalId = Find("CREDITMAX").ExternalMetadataColumnID;

            // The second list retypes NAME, adds RECID and leaves out CREDITMAX and AMOUNT.
            D365FODataReader.CreateColumnsFromDataTable(output, null, new List<FO.TableColumn> { new FO.TableColumn("NAME", "System.Int64", 0), new FO.TableColumn("RECID", "System.Int64", 0) });
            Assert.Equal(new[] { "NAME", "RECID" }, output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name));
            // A retyped column keeps its ID instead of being recreated.
            Assert.Equal(nameId, Find("NAME").ID);
            Assert.Equal((DataType.DT_I8, 0, 0, 0), Shape("NAME"));
            Assert.Equal((DataType.DT_I8, 0, 0, 0), Shape("RECID"));
            // Removing a column removes its external metadata column too.
            Assert.Throws<ArgumentException>(() => output.ExternalMetadataColumnCollection.FindObjectByID(creditExternalId));
        }

        [Fact]
        public void BcDataFlowReadsTheChosenColumnsOfFilteredRowsInBatchesOrAtOnce()
        {
            var side = Side("Customer", "No.", "Name", "Credit Limit (LCY)", "Last Date Modified");
            side["filters"] = new JArray(Filter("Privacy Blocked", "=", "false"), Filter("No.", ">=", variable: "User::MinCustomerNo"));
            var connection = Connection("bc");
            // A batch size of 2 over the three matching rows needs more than one request.
            connection["RecIdBatchSize"] = "2";
            var package = Host.CreatePackage(Settings("bc", side, new JObject { { "User::MinCustomerNo", "20000" } }, connection), "bc");

            var batched = Run(package, side);

            // Again sorted by name, so "No." is index 3.
            Assert.Equal(new[] { "Credit Limit (LCY)", "Last Date Modified", "Name", "No." }, OutputNames(package));
            Assert.Equal(new object[] { "20000", "40000", "50000" }, Column(batched, 3));
            Assert.Equal(new object[] { 7500.25m, new DateTime(2024, 3, 1), "Alpine Ski House", "40000" }, Row(batched, 1));

            package.Connection.Properties["RecIdBatchSize"].SetValue(package.Connection, "0");
            var single = Run(package, side);
            Assert.Equal(Enumerable.Range(0, 3).Select(r => Row(batched, r)), Enumerable.Range(0, single.RowCount).Select(r => Row(single, r)));
        }

        [Fact]
        public void BcReaderDataMapsTypesToBufferColumnsOfItsOwnShapes()
        {
            var data = new D365BCDataReaderData();
            Assert.Equal(DataType.DT_UI1, data.DataRecordTypeToBufferType(typeof(byte)));
            // Unlike FO, double maps to numeric here.
            Assert.Equal(DataType.DT_NUMERIC, data.DataRecordTypeToBufferType(typeof(double)));
            Assert.Equal(DataType.DT_DBTIMESTAMP, data.DataRecordTypeToBufferType(D365BCDataReaderData.GetDataType("System.DateTime")));
            Assert.Equal(DataType.DT_WSTR, data.DataRecordTypeToBufferType(typeof(char)));
            // Only full type names resolve. "Date" gives null.
            Assert.Null(D365BCDataReaderData.GetDataType("Date"));

            var output = new ComponentMetaData100().OutputCollection.New();
            data.CreateColumnsFromDataTable(output, null, new List<BC.TableColumn>
            {
                new BC.TableColumn("Name", "System.String", 30, 2), new BC.TableColumn("Credit", "System.Double", 0, 20), new BC.TableColumn("Priority", "System.Int32", 0, 5700)
            });
            var columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToList();
            // The BC reader uses its own shapes. A string of width 30 gets length 100, and a
            // double becomes numeric with precision 32 and scale 16.
            Assert.Equal(new[] { ("Name", DataType.DT_WSTR, 100, 0, 0), ("Credit", DataType.DT_NUMERIC, 0, 32, 16), ("Priority", DataType.DT_I4, 0, 0, 0) },
                columns.Select(c => (c.Name, c.DataType, c.Length, c.Precision, c.Scale)));
            var external = output.ExternalMetadataColumnCollection.FindObjectByID(columns[1].ExternalMetadataColumnID);
            Assert.Equal(("Credit", DataType.DT_NUMERIC, 32, 16), (external.Name, external.DataType, external.Precision, external.Scale));

            // A list holding only Priority, now Int64, retypes it and drops the other columns.
            data.CreateColumnsFromDataTable(output, null, new List<BC.TableColumn> { new BC.TableColumn("Priority", "System.Int64", 0, 5700) });
            Assert.Equal(new[] { ("Priority", DataType.DT_I8) }, output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => (c.Name, c.DataType)));
            Assert.Throws<ArgumentException>(() => output.ExternalMetadataColumnCollection.FindObjectByID(columns[1].ExternalMetadataColumnID));
        }
    }
}
