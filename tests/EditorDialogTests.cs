using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MELMETIX.ExampleHost;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO;
using Microsoft.SqlServer.Dts.Runtime;
using Newtonsoft.Json.Linq;
using Xunit;
using BC = MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using FO = MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.Tests
{
    /// <summary>
    /// Drives a data reader's editor dialog as its UI's Edit builds it (connections, variables,
    /// metadata), shown modeless, through its handlers.
    /// </summary>
    internal static class EditorDialog
    {
        /// <summary>
        /// The host's package with the component's connection manager unset, as on a first edit.
        /// </summary>
        public static Package NewPackage(JObject settings, string kind)
        {
            var package = Host.CreatePackage(settings, kind);
            package.MetaData.RuntimeConnectionCollection[0].ConnectionManagerID = "";
            return package;
        }

        public static ConnectionManager AddConnection(Package package, ConnectionManagerBase inner, string name, JObject properties)
        {
            var connection = new ConnectionManager(inner, name);
            foreach (var property in properties.Properties())
            {
                connection.Properties[property.Name].SetValue(connection, (string)property.Value);
            }
            package.Connections.Add(connection);
            return connection;
        }

        /// <summary>
        /// With a manager of the other kind and a second one of the dialog's kind in the package,
        /// the dialog lists only its kind, asks for a choice before loading tables, stores the chosen
        /// one on OK and selects it again on reopening.
        /// </summary>
        public static void ListsItsKindAndTakesTheChosenOne(Type uiType, Package package, ConnectionManagerBase other, ConnectionManagerBase second,
            JObject connection, string loadHandler, string okHandler, string table, string column)
        {
            AddConnection(package, other, "Other", new JObject());
            var chosen = AddConnection(package, second, "Second", connection);

            var form = Open(uiType, package, out var messages);
            Assert.Empty(messages);
            var managers = form.F<ComboBox>("cbxConnectionManagers");
            Assert.Equal(new object[] { package.Connection, chosen }, managers.Items.Cast<object>());
            Assert.Equal(-1, managers.SelectedIndex);
            Assert.EndsWith("Connection manager is not selected! Please, select a connection manager from a list.", Assert.Single(form.Press(loadHandler)));

            // a first choice whose service does not answer, then the chosen one, which lists its tables
            package.Connection.Properties["AosUri"].SetValue(package.Connection, "https://localhost:1");
            managers.SelectedItem = package.Connection;
            Assert.Single(form.Press(loadHandler));
            form.LoadTable(loadHandler, chosen, table, column);
            Assert.Empty(form.Press(okHandler));
            Assert.Equal(chosen.ID, package.MetaData.RuntimeConnectionCollection[0].ConnectionManagerID);
            form.Dispose();

            form = Open(uiType, package, out messages);
            Assert.Empty(messages);
            Assert.Same(chosen, form.F<ComboBox>("cbxConnectionManagers").SelectedItem);
            form.Dispose();
        }

        public static Form Open(Type uiType, Package package, out List<string> messages)
        {
            // The designer creates and initializes the UI before Edit shows the form; the host's CreateUI
            // also turns off WinForms' synchronization context, which the handlers' service calls need.
            Host.CreateComponentUI(package);
            var formType = uiType.Assembly.GetType(uiType.FullName + "Form");
            Form form = null;
            messages = Dialogs.Messages(() => form = (Form)Activator.CreateInstance(formType, package.Connections, package.Variables, package.MetaData));
            form.Show();
            return form;
        }

        public static T F<T>(this Form form, string name)
        {
            return Dialogs.Field<T>(form, name);
        }

        public static string[] Press(this Form form, string handler)
        {
            return Dialogs.Messages(() => Dialogs.Click(form, handler)).ToArray();
        }

        /// <summary>
        /// Picks the connection manager, clicks Load Tables, picks the table and ticks the columns.
        /// </summary>
        public static void LoadTable(this Form form, string loadHandler, ConnectionManager connection, string table, params string[] columns)
        {
            form.F<ComboBox>("cbxConnectionManagers").SelectedItem = connection;
            Assert.Empty(form.Press(loadHandler));
            Assert.Empty(Dialogs.Messages(() => form.F<ComboBox>("cbxTables").SelectedValue = table));
            Tick(form, columns);
        }

        public static void Tick(this Form form, params string[] columns)
        {
            foreach (TreeNode node in form.F<TreeView>("trvColumns").Nodes)
            {
                node.Checked = columns.Contains(node.Text);
            }
        }

        public static string[] Ticked(this Form form)
        {
            return form.F<TreeView>("trvColumns").Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => n.Text).ToArray();
        }

        /// <summary>
        /// Clicks the grid's "+" and fills the new row's column, operator and value or variable.
        /// </summary>
        public static DataGridViewRow AddCriterion(this Form form, string handler, string grid, params string[] cells)
        {
            Assert.Empty(form.Press(handler));
            var rows = form.F<DataGridView>(grid).Rows;
            var row = rows[rows.Count - 1];
            for (int i = 0; i < cells.Length; i++)
            {
                row.Cells[i].Value = cells[i];
            }
            return row;
        }

        public static object[] Cells(this Form form, string grid, int row)
        {
            return form.F<DataGridView>(grid).Rows[row].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
        }

        public static List<string> Choices(DataGridViewRow row, int cell)
        {
            return (List<string>)((DataGridViewComboBoxCell)row.Cells[cell]).DataSource;
        }

        /// <summary>
        /// Selects only the given row, as a click on it does, then clicks the grid's "−".
        /// </summary>
        public static string[] Remove(this Form form, string handler, string grid, int row)
        {
            var view = form.F<DataGridView>(grid);
            view.ClearSelection();
            view.Rows[row].Selected = true;
            return form.Press(handler);
        }

        public static string[] PreviewColumn(this Form form, string column)
        {
            var preview = form.F<DataGridView>("dgvPreview");
            var index = preview.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == column).Index;
            return preview.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[index].Value.ToString()).ToArray();
        }

        public static object Query(Package package)
        {
            return package.MetaData.CustomPropertyCollection["Query"].Value;
        }
    }

    /// <summary>
    /// The FO data reader's editor dialog (005) against the FO replacements; what it saves then runs
    /// in the example host's data flow.
    /// </summary>
    public class EditorDialogFoTests
    {
        private static JObject Settings()
        {
            return new JObject
            {
                ["variables"] = new JObject { ["User::MinAccount"] = "US-002", ["User::AsOf"] = new DateTime(2020, 1, 1) },
                ["fo"] = new JObject
                {
                    ["connection"] = SsisFlowTests.Connection("fo"),
                    ["table"] = "CUSTTABLE",
                    ["columns"] = new JArray("ACCOUNTNUM", "NAME", "CREDITMAX"),
                    ["filters"] = new JArray(
                        new JObject { ["column"] = "BLOCKED", ["operator"] = "=", ["value"] = "0" },
                        new JObject { ["column"] = "ACCOUNTNUM", ["operator"] = ">=", ["variable"] = "User::MinAccount" })
                }
            };
        }

        private static Form Open(Package package, out List<string> messages)
        {
            return EditorDialog.Open(typeof(D365FODataReaderEditorUI), package, out messages);
        }

        private static Form OpenWithTable(Package package, string table, params string[] columns)
        {
            var form = Open(package, out _);
            form.LoadTable("btnLoadEntities_Click", package.Connection, table, columns);
            return form;
        }

        [Fact]
        public void ListsTheFoConnectionManagersAndTakesTheChosenOne()
        {
            EditorDialog.ListsItsKindAndTakesTheChosenOne(typeof(D365FODataReaderEditorUI), EditorDialog.NewPackage(Settings(), "fo"), new D365BCConnectionManager(), new D365FOConnectionManager(),
                (JObject)Settings()["fo"]["connection"], "btnLoadEntities_Click", "btnOk_Click", "DATAAREA", "ID");
        }

        [Fact]
        public void LoadTablesListsTheTablesAndATablesColumnsCanBeTicked()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "fo"), "HCMPOSITIONDETAIL", "POSITION");
            var tables = form.F<ComboBox>("cbxTables");
            var notice = form.F<Label>("lblIsValidTimeStateTableNotification");
            Assert.Equal(new[] { "CUSTTABLE", "DATAAREA", "HCMPOSITIONDETAIL" }, tables.Items.Cast<FO.AxTableInfo>().Select(t => t.Name));
            Assert.True(form.F<TreeView>("trvColumns").CheckBoxes);
            Assert.Equal(new[] { "POSITION" }, form.Ticked());
            Assert.True(notice.Visible);

            Assert.Empty(Dialogs.Messages(() => tables.SelectedValue = "CUSTTABLE"));
            Assert.Equal(new[] { "ACCOUNTNUM", "BLOCKED", "CREATEDDATETIME", "CREDITMAX", "DATAAREAID", "NAME", "RECID" },
                form.F<TreeView>("trvColumns").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Empty(form.Ticked());
            Assert.False(notice.Visible);
            form.Dispose();
        }

        [Fact]
        public void ConstantAndVariableCriteriaAreAddedAndRemoved()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "fo"), "CUSTTABLE", "ACCOUNTNUM");
            var row = form.AddCriterion("buttonAddCriteria_Click", "grdCriteriaConstants", "BLOCKED", "=", "0");
            form.AddCriterion("buttonAddCriteria_Click", "grdCriteriaConstants", "NAME", "<>", "x");
            Assert.Contains("RECID", EditorDialog.Choices(row, 0));
            Assert.Equal(new[] { "=", "<>", ">", "<", "<=", ">=" }, EditorDialog.Choices(row, 1));
            Assert.Empty(form.Remove("buttonRemoveCriteria_Click", "grdCriteriaConstants", 1));
            Assert.Equal(1, form.F<DataGridView>("grdCriteriaConstants").RowCount);
            Assert.Equal(new object[] { "BLOCKED", "=", "0" }, form.Cells("grdCriteriaConstants", 0));

            row = form.AddCriterion("buttonAddCriteriaVariables_Click", "dgvCriteriaVariables", "ACCOUNTNUM", ">=", "User::MinAccount");
            Assert.Equal(new[] { "User::MinAccount", "User::AsOf" }, EditorDialog.Choices(row, 2));
            Assert.Empty(form.Remove("buttonRemoveCriteriaVariables_Click", "dgvCriteriaVariables", 0));
            Assert.Equal(0, form.F<DataGridView>("dgvCriteriaVariables").RowCount);
            form.Dispose();
        }

        [Fact]
        public void ValidTimeStateChoicesShowTheirControlsAndCheckTheDates()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "fo"), "HCMPOSITIONDETAIL", "POSITION", "DESCRIPTION");
            form.F<TabControl>("tabControl2").SelectedTab = form.F<TabPage>("tabPage4");
            Func<string, bool> shown = name => form.F<Control>(name).Visible;
            Action<string, string> pick = (combo, item) => form.F<ComboBox>(combo).SelectedItem = item;
            Action<string, string> type = (box, text) => form.F<TextBox>(box).Text = text;
            const string hint = "lblValidTimeStateQyeryTypeFormatDescription";
            Assert.Equal("current", form.F<ComboBox>("cbxValidTimeStateQueryType").SelectedItem);
            Assert.True(shown("lblValidTimeStateQyeryTypeCurrentDescription") && !shown("cbxAsOfDateType"));

            pick("cbxValidTimeStateQueryType", "asOf");
            Assert.Equal("Variable", form.F<ComboBox>("cbxAsOfDateType").SelectedItem);
            Assert.True(!shown("lblValidTimeStateQyeryTypeCurrentDescription") && shown("cbxAsOfDateVariables") && !shown("txbAsOfDateConstant") && !shown(hint));
            pick("cbxAsOfDateVariables", "User::AsOf");
            Assert.Empty(form.Press("btnPreview_Click"));
            Assert.Equal(new[] { "Accountant" }, form.PreviewColumn("DESCRIPTION"));

            pick("cbxAsOfDateType", "Constant");
            Assert.True(!shown("cbxAsOfDateVariables") && shown("txbAsOfDateConstant") && shown(hint));
            type("txbAsOfDateConstant", "2020-01-01T00:00:00");
            Assert.Contains("Date values are specified in yyyy-MM-dd format", Assert.Single(form.Press("btnPreview_Click")));
            form.F<CheckBox>("cbAsOfDateIsDateTime").Checked = true;
            type("txbAsOfDateConstant", "2020-01-01");
            Assert.Contains("DateTime values are specified in yyyy-MM-ddThh:mm:ss format", Assert.Single(form.Press("btnPreview_Click")));
            type("txbAsOfDateConstant", "2021-06-01T00:00:00");
            Assert.Empty(form.Press("btnPreview_Click"));
            Assert.Equal(new[] { "Senior accountant", "Buyer" }, form.PreviewColumn("DESCRIPTION"));

            pick("cbxValidTimeStateQueryType", "range");
            Assert.False(shown("txbAsOfDateConstant") || shown("cbxAsOfDateType"));
            Assert.True(shown("cbxRangeFromDateVariables") && shown("cbxRangeToDateVariables") && !shown(hint));
            pick("cbxRangeFromDateType", "Constant");
            pick("cbxRangeToDateType", "Constant");
            Assert.True(shown("txbRangeFromDateConstant") && shown("txbRangeToDateConstant") && shown(hint));
            pick("cbxRangeFromDateType", "Variable");
            Assert.True(shown("cbxRangeFromDateVariables") && shown(hint));
            pick("cbxRangeFromDateType", "Constant");
            type("txbRangeFromDateConstant", "2019-01-01");
            type("txbRangeToDateConstant", "2019-12-31T00:00:00");
            Assert.Contains("Range To date value", Assert.Single(form.Press("btnPreview_Click")));
            type("txbRangeToDateConstant", "2019-12-31");
            Assert.Empty(form.Press("btnPreview_Click"));
            Assert.Equal(new[] { "Accountant", "Clerk" }, form.PreviewColumn("DESCRIPTION"));

            pick("cbxValidTimeStateQueryType", "current");
            Assert.True(shown("lblValidTimeStateQyeryTypeCurrentDescription"));
            Assert.False(shown("txbRangeFromDateConstant") || shown("cbxRangeToDateType") || shown(hint));
            form.Dispose();
        }

        [Fact]
        public void PreviewShowsTheRowsOfTheQuery()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "fo"), "CUSTTABLE", "ACCOUNTNUM", "NAME");
            form.AddCriterion("buttonAddCriteria_Click", "grdCriteriaConstants", "BLOCKED", "=", "0");
            form.AddCriterion("buttonAddCriteriaVariables_Click", "dgvCriteriaVariables", "ACCOUNTNUM", ">=", "User::MinAccount");

            Assert.Empty(form.Press("btnPreview_Click"));
            Assert.Equal(new[] { "US-002", "US-004" }, form.PreviewColumn("ACCOUNTNUM"));
            Assert.Equal("Café Müller & Söhne", form.PreviewColumn("NAME")[0]);
            form.Dispose();
        }

        [Fact]
        public void OkSavesTheQueryThatTheDataFlowRunsAndThatReopensWhileCancelKeepsIt()
        {
            var package = EditorDialog.NewPackage(Settings(), "fo");
            var form = Open(package, out _);
            Assert.Equal(new[] { "A Table and at least one Column must be selected to save the Data Reader settings." }, form.Press("btnOk_Click"));
            form.LoadTable("btnLoadEntities_Click", package.Connection, "CUSTTABLE");
            Assert.Equal(new[] { "At least one Column must be selected." }, form.Press("btnOk_Click"));
            Assert.Equal("", EditorDialog.Query(package));

            form.Tick("ACCOUNTNUM", "NAME", "CREDITMAX");
            form.AddCriterion("buttonAddCriteria_Click", "grdCriteriaConstants", "BLOCKED", "=", "0");
            form.AddCriterion("buttonAddCriteriaVariables_Click", "dgvCriteriaVariables", "ACCOUNTNUM", ">=", "User::MinAccount");
            form.F<ComboBox>("cbxValidTimeStateQueryType").SelectedItem = "asOf";
            form.F<ComboBox>("cbxAsOfDateVariables").SelectedItem = "User::AsOf";
            Assert.Empty(form.Press("btnOk_Click"));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            var saved = EditorDialog.Query(package);
            var side = (JObject)Settings()["fo"];
            side["validTimeState"] = new JObject { ["QueryType"] = "asOf", ["AsOfIsVariable"] = true, ["AsOfVariableQualifiedName"] = "User::AsOf" };
            Assert.Equal(Host.BuildQuery(package, side), saved);
            form.Dispose();

            var buffer = Host.RunDataFlow(package);
            Assert.Equal((2, 3), (buffer.RowCount, buffer.ColumnCount));
            Assert.Equal(new object[] { "US-002", "US-004" }, new[] { buffer.GetValue(0, 0), buffer.GetValue(1, 0) });

            form = Open(package, out var messages);
            Assert.Empty(messages);
            Assert.Equal("CUSTTABLE", form.F<ComboBox>("cbxTables").SelectedValue);
            Assert.Equal(new[] { "ACCOUNTNUM", "CREDITMAX", "NAME" }, form.Ticked());
            Assert.Equal(new object[] { "BLOCKED", "=", "0" }, form.Cells("grdCriteriaConstants", 0));
            Assert.Equal(new object[] { "ACCOUNTNUM", ">=", "User::MinAccount" }, form.Cells("dgvCriteriaVariables", 0));
            Assert.Equal(("asOf", "Variable", "User::AsOf"), ((string)form.F<ComboBox>("cbxValidTimeStateQueryType").SelectedItem,
                (string)form.F<ComboBox>("cbxAsOfDateType").SelectedItem, (string)form.F<ComboBox>("cbxAsOfDateVariables").SelectedItem));

            form.Tick("ACCOUNTNUM");
            form.F<Button>("btnCancel").PerformClick();
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            Assert.Equal(saved, EditorDialog.Query(package));
            form.Dispose();
        }
    }

    /// <summary>
    /// The BC data reader's editor dialog (009) against the BC service replacement; what it saves
    /// then runs in the example host's data flow.
    /// </summary>
    public class EditorDialogBcTests
    {
        private static JObject Settings()
        {
            return new JObject
            {
                ["variables"] = new JObject { ["User::MinCustomerNo"] = "20000", ["User::Other"] = 1 },
                ["bc"] = new JObject
                {
                    ["connection"] = SsisFlowTests.Connection("bc"),
                    ["table"] = "Customer",
                    ["columns"] = new JArray("Name", "No."),
                    ["filters"] = new JArray(
                        new JObject { ["column"] = "Privacy Blocked", ["operator"] = "=", ["value"] = "false" },
                        new JObject { ["column"] = "No.", ["operator"] = ">=", ["variable"] = "User::MinCustomerNo" })
                }
            };
        }

        private static Form Open(Package package, out List<string> messages)
        {
            return EditorDialog.Open(typeof(D365BCDataReaderEditorUI), package, out messages);
        }

        private static Form OpenWithTable(Package package, string table, params string[] columns)
        {
            var form = Open(package, out _);
            form.LoadTable("BtnLoadEntities_Click", package.Connection, table, columns);
            return form;
        }

        [Fact]
        public void ListsTheBcConnectionManagersAndTakesTheChosenOne()
        {
            EditorDialog.ListsItsKindAndTakesTheChosenOne(typeof(D365BCDataReaderEditorUI), EditorDialog.NewPackage(Settings(), "bc"), new D365FOConnectionManager(), new D365BCConnectionManager(),
                (JObject)Settings()["bc"]["connection"], "BtnLoadEntities_Click", "BtnOk_Click", "Company", "Name");
        }

        [Fact]
        public void LoadTablesListsTheTablesAndATablesColumnsCanBeTicked()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "bc"), "Company");
            var count = form.F<Label>("labelSelCol");
            Assert.Equal(new[] { "Company", "Customer" }, form.F<ComboBox>("cbxTables").Items.Cast<BC.D365BCTableInfo>().Select(t => t.Name));
            Assert.Equal("0/3", count.Text);

            Assert.Empty(Dialogs.Messages(() => form.F<ComboBox>("cbxTables").SelectedValue = "Customer"));
            Assert.Equal(new[] { "Blocked", "City", "Credit Limit (LCY)", "Last Date Modified", "Name", "No.", "Priority", "Privacy Blocked" },
                form.F<TreeView>("trvColumns").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.True(form.F<TreeView>("trvColumns").CheckBoxes);
            form.Tick("City", "No.");
            Assert.Equal("2/8", count.Text);
            form.Press("BtnSelectAllColums_Click");
            Assert.Equal(("8/8", 8), (count.Text, form.Ticked().Length));
            form.Press("BtnUnSelectAllColumns_Click");
            Assert.Equal(("0/8", 0), (count.Text, form.Ticked().Length));
            form.Dispose();
        }

        [Fact]
        public void ConstantAndVariableCriteriaAreAddedAndRemoved()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "bc"), "Customer", "No.");
            var row = form.AddCriterion("ButtonAddCriteria_Click", "grdCriteriaConstants", "Privacy Blocked", "=", "false");
            form.AddCriterion("ButtonAddCriteria_Click", "grdCriteriaConstants", "City", "<>", "Miami");
            Assert.Contains("Credit Limit (LCY)", EditorDialog.Choices(row, 0));
            Assert.Equal(new[] { "=", "<>", ">", "<", "<=", ">=" }, EditorDialog.Choices(row, 1));
            Assert.Empty(form.Remove("ButtonRemoveCriteria_Click", "grdCriteriaConstants", 1));
            Assert.Equal(1, form.F<DataGridView>("grdCriteriaConstants").RowCount);
            Assert.Equal(new object[] { "Privacy Blocked", "=", "false" }, form.Cells("grdCriteriaConstants", 0));

            row = form.AddCriterion("ButtonAddCriteriaVariables_Click", "dgvCriteriaVariables", "No.", ">=", "User::MinCustomerNo");
            Assert.Equal(new[] { "User::MinCustomerNo", "User::Other" }, EditorDialog.Choices(row, 2));
            Assert.Empty(form.Remove("ButtonRemoveCriteriaVariables_Click", "dgvCriteriaVariables", 0));
            Assert.Equal(0, form.F<DataGridView>("dgvCriteriaVariables").RowCount);
            form.Dispose();
        }

        [Fact]
        public void PreviewShowsTheRowsOfTheQuery()
        {
            var form = OpenWithTable(EditorDialog.NewPackage(Settings(), "bc"), "Customer", "No.", "Name");
            form.AddCriterion("ButtonAddCriteria_Click", "grdCriteriaConstants", "Privacy Blocked", "=", "false");
            form.AddCriterion("ButtonAddCriteriaVariables_Click", "dgvCriteriaVariables", "No.", ">=", "User::MinCustomerNo");

            Assert.Empty(form.Press("BtnPreview_Click"));
            Assert.Equal(new[] { "20000", "40000", "50000" }, form.PreviewColumn("No."));
            Assert.Equal("Trey Research", form.PreviewColumn("Name")[0]);
            form.Dispose();
        }

        [Fact]
        public void OkSavesTheQueryThatTheDataFlowRunsAndThatReopensWhileCancelKeepsIt()
        {
            var package = EditorDialog.NewPackage(Settings(), "bc");
            var form = Open(package, out _);
            Assert.Equal(new[] { "A Table and at least one Column must be selected to save the Data Reader settings." }, form.Press("BtnOk_Click"));
            form.LoadTable("BtnLoadEntities_Click", package.Connection, "Customer");
            Assert.Equal(new[] { "At least one Column must be selected." }, form.Press("BtnOk_Click"));
            Assert.Equal("", EditorDialog.Query(package));

            form.Tick("Name", "No.");
            form.AddCriterion("ButtonAddCriteria_Click", "grdCriteriaConstants", "Privacy Blocked", "=", "false");
            form.AddCriterion("ButtonAddCriteriaVariables_Click", "dgvCriteriaVariables", "No.", ">=", "User::MinCustomerNo");
            Assert.Empty(form.Press("BtnOk_Click"));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            var saved = EditorDialog.Query(package);
            Assert.Equal(Host.BuildQuery(package, (JObject)Settings()["bc"]), saved);
            form.Dispose();

            var buffer = Host.RunDataFlow(package);
            Assert.Equal((3, 2), (buffer.RowCount, buffer.ColumnCount));
            Assert.Equal(new object[] { "20000", "40000", "50000" }, Enumerable.Range(0, 3).Select(r => buffer.GetValue(r, 1)));

            form = Open(package, out var messages);
            Assert.Empty(messages);
            Assert.Equal("Customer", form.F<ComboBox>("cbxTables").SelectedValue);
            Assert.Equal(new[] { "Name", "No." }, form.Ticked());
            Assert.Equal(new object[] { "Privacy Blocked", "=", "false" }, form.Cells("grdCriteriaConstants", 0));
            Assert.Equal(new object[] { "No.", ">=", "User::MinCustomerNo" }, form.Cells("dgvCriteriaVariables", 0));

            form.Tick("City");
            form.F<Button>("btnCancel").PerformClick();
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            Assert.Equal(saved, EditorDialog.Query(package));
            form.Dispose();
        }
    }
}
