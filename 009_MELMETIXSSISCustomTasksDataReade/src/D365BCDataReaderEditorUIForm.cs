/*
 * Provides the design-time editor dialog for an SSIS data flow source that reads a Dynamics 365 BC
 * table. The user picks a connection manager of the matching creation name, loads the table list,
 * checks columns and builds filter rows against constants or package variables. On opening, the
 * saved "Query" custom property is deserialized through QueryMapper and replayed into the controls
 * in the order table, columns, filters, because each step needs the lists the previous one loads.
 * One data provider is cached per chosen connection manager and shared by table loading, column
 * loading and previews. On OK the form is serialized back to XML in the "Query" property and the
 * output columns are rebuilt from the checked columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC.Properties;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Task = System.Threading.Tasks.Task;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC
{
    internal class D365BCDataReaderEditorUIForm : Form
    {
        #region Private fields

        /// <summary>
        /// Cached provider from the selected connection manager; EnsureDataProvider resets it to
        /// null whenever the combo's manager differs from _manager, then reacquires it.
        /// </summary>
        private D365BCDataProvider _dataProvider;
        /// <summary>
        /// Manager last seen by EnsureDataProvider; compared by reference with the combo selection
        /// to detect a change, and released in CloseApp.
        /// </summary>
        private ConnectionManager _manager;
        /// <summary>
        /// Holds whatever QueryMapper.Deserialize returned for the saved "Query" property; the form
        /// is only populated from it when it is not null.
        /// </summary>
        private D365BCQuery _query;
        /// <summary>
        /// All columns of the currently selected table as returned by the provider; feeds the
        /// attribute drop-downs of new filter rows and the output-column rebuild, so it must be
        /// loaded before any filter row is added.
        /// </summary>
        private List<TableColumn> _columnList;
        /// <summary>
        /// Checked columns captured on the last RunQuery call and passed on to the preview,
        /// validation or output-column rebuild.
        /// </summary>
        private List<TableColumn> _selectedColumns;

        #endregion

        #region Constructors

        /// <summary>
        /// Restores the dialog from the component metadata: finds the connection manager the
        /// component already references, lists only managers whose creation name matches the
        /// Dynamics 365 BC type and preselects that one. Without a preselected manager it stops
        /// there, and the user must choose one and load tables. Otherwise it loads tables and
        /// replays the saved query; errors are shown in message boxes rather than thrown, so the
        /// dialog still opens.
        /// </summary>
        public D365BCDataReaderEditorUIForm(
            Connections cons, Variables vars, IDTSComponentMetaData100 md)
        {
            _variables = vars;
            _connections = cons;
            _metaData = md;

            InitializeComponent();

            // Stays empty when the component has no runtime connection or its manager ID is
            // unknown to the package, so no combo item will match below.
            var connectionId = "";
            if (_metaData.RuntimeConnectionCollection.Count > 0 &&
                _metaData.RuntimeConnectionCollection[0] is var runtimeCollection &&
                runtimeCollection != null &&
                runtimeCollection.ConnectionManagerID.Length > 0 &&
                cons.Contains(runtimeCollection.ConnectionManagerID))
            {
                connectionId = cons[runtimeCollection.ConnectionManagerID].ID;
            }

            cbxConnectionManagers.DisplayMember = "Name";
            foreach (ConnectionManager connection in cons)
            {
                // Case-insensitive match on the creation name, done by upper-casing both sides.
                if (connection.CreationName.ToUpper() == "MELMETIX - Dynamics 365 BC".ToUpper())
                {
                    cbxConnectionManagers.Items.Add(connection);

                    if (string.Compare(connection.ID, connectionId, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        cbxConnectionManagers.SelectedItem = connection;
                    }
                }
            }

            // SelectedIndex -1 means nothing matched connectionId, so there is no manager to load
            // tables from yet.
            if (cbxConnectionManagers.SelectedIndex == -1)
            {
                return;
            }

            // Tables must be loaded first: DeserializeForm selects the table by value, which only
            // works once cbxTables has its data source.
            var result = ReadEntities();

            if (!result.IsError)
            {
                // Value may be null, in which case null is what reaches the mapper.
                dynamic query = _metaData.CustomPropertyCollection["Query"]?.Value?.ToString();
                var mapper = new QueryMapper();
                _query = mapper.Deserialize(query);
                if (_query != null)
                {
                    result = DeserializeForm(_query);
                }
                else
                {
                    MessageBox.Show(result.ErrorText);
                }

                if (result.IsError)
                {
                    MessageBox.Show(result.ErrorText);
                }
            }
            else
            {
                MessageBox.Show(result.ErrorText);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Reloads tables from the currently selected manager; EnsureDataProvider reacquires the
        /// provider if the user switched managers.
        /// </summary>
        private void BtnLoadEntities_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(ReadEntities);
        }

        /// <summary>
        /// Reloads the column tree for the newly selected table whenever the selection changes,
        /// including when the table list is bound; a null item yields a null table name passed to
        /// the provider.
        /// </summary>
        private void CbxTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                var tableName = (cbxTables.SelectedItem as D365BCTableInfo)?.Name;
                return ReadAttributes(tableName);
            });
        }

        /// <summary>
        /// Preview runs only after ValidateForm passes; ValidateForm throws on a missing table or
        /// columns, and the wrapper turns that into a message box.
        /// </summary>
        private void BtnPreview_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                var formValidationResult = ValidateForm();

                if (!formValidationResult.IsError)
                {
                    formValidationResult = RunQuery(SQLQueryType.Preview);
                }

                return formValidationResult;
            });
        }

        /// <summary>
        /// Saves the dialog: validates, points runtime connection 0 at the chosen manager, writes
        /// the serialized query as XML into the "Query" property, releases the connection and sets
        /// DialogResult to OK. Afterwards the output columns are rebuilt through RunQuery with
        /// Reinitialize. If validation throws, nothing is saved and the dialog stays open.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                var formValidationResult = ValidateForm();

                if (!formValidationResult.IsError)
                {
                    // The design-time wrapper is created once and reused if OK is pressed again.
                    if (_designTimeInstance == null)
                    {
                        _designTimeInstance = (CManagedComponentWrapper)_metaData.Instantiate();
                    }

                    // Assumes runtime connection 0 exists, the same slot the constructor reads the
                    // current manager from.
                    _metaData.RuntimeConnectionCollection[0].ConnectionManagerID =
                        ((ConnectionManager)cbxConnectionManagers.SelectedItem).ID;

                    var mapper = new QueryMapper();
                    var query = SerializeForm();
                    var xml = mapper.Serialize(query);
                    _designTimeInstance.SetComponentProperty("Query", xml);

                    CloseApp();

                    DialogResult = DialogResult.OK;
                }

                // Runs only when validation passed and after the Query property was written, so
                // the output columns follow the saved selection.
                if (!formValidationResult.IsError)
                {
                    /* Re-initializing component properties in the data flow */

                    formValidationResult = RunQuery(SQLQueryType.Reinitialize);
                }

                return formValidationResult;
            });
        }

        /// <summary>
        /// Commits the edit as soon as the current cell becomes dirty, so a combo choice lands in
        /// the cell's Value at once instead of when the cell loses focus; this handler is wired
        /// only to the constants grid.
        /// </summary>
        private void GrdCriteria_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                if (grdCriteriaConstants.IsCurrentCellDirty)
                {
                    grdCriteriaConstants.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            });
        }

        private void ButtonAddCriteria_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                buttonRemoveCriteriaConstants.Enabled = true;
                AddNewFilterByConstantRow();
            });
        }

        private void ButtonAddCriteriaVariables_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                buttonRemoveCriteriaVariables.Enabled = true;
                AddNewFilterByVariablesRow();
            });
        }

        private void ButtonRemoveCriteriaVariables_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                RemoveCriteriaRow(dgvCriteriaVariables);
            });
        }

        /// <summary>
        /// Removes only the first selected row and returns at once, which also avoids walking
        /// indexes shifted by the removal; with no selection or an empty grid nothing changes. Both
        /// grids use full-row selection.
        /// </summary>
        private void RemoveCriteriaRow(DataGridView dataGridView)
        {
            if (dataGridView.RowCount > 0)
            {
                for (var i = 0; i < dataGridView.RowCount; i++)
                {
                    if (dataGridView.Rows[i].Selected)
                    {
                        dataGridView.Rows.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        private void ButtonRemoveCriteria_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                RemoveCriteriaRow(grdCriteriaConstants);
            });
        }

        /// <summary>
        /// Appends an empty variable filter row and gives each combo cell its own list: column
        /// names from _columnList, the six operators and every package variable's qualified name.
        /// Throws if _columnList is still null, which the callers report. Returns the new row's
        /// index.
        /// </summary>
        private int AddNewFilterByVariablesRow()
        {
            var rowIndex = dgvCriteriaVariables.Rows.Add();
            ((DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[rowIndex].Cells[0]).DataSource =
                _columnList.Select(c => c.Name).ToList();
            ((DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[rowIndex].Cells[1]).DataSource =
                GetComparisonOperators();
            ((DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[rowIndex].Cells[2]).DataSource =
                GetVariableQualifiedNames();
            return rowIndex;
        }

        /// <summary>
        /// Qualified names of all package variables in collection order; these strings are what a
        /// variable filter stores and what FillInVariableValues matches against.
        /// </summary>
        private List<string> GetVariableQualifiedNames()
        {
            var columnNames = new List<string>();

            foreach (Variable variable in _variables)
            {
                columnNames.Add(variable.QualifiedName);
            }

            return columnNames;
        }

        /// <summary>
        /// Same as the variable row builder, but the third cell is a plain text box, so only the
        /// column and operator cells get lists.
        /// </summary>
        private int AddNewFilterByConstantRow()
        {
            var rowIndex = grdCriteriaConstants.Rows.Add();
            ((DataGridViewComboBoxCell)grdCriteriaConstants.Rows[rowIndex].Cells[0]).DataSource =
                _columnList.Select(c => c.Name).ToList();
            ((DataGridViewComboBoxCell)grdCriteriaConstants.Rows[rowIndex].Cells[1]).DataSource =
                GetComparisonOperators();

            return rowIndex;
        }

        /// <summary>
        /// A fresh list on each call, so every combo cell owns its own data source; saved operators
        /// are matched case-insensitively against these strings.
        /// </summary>
        private List<string> GetComparisonOperators()
        {
            return new List<string> { "=", "<>", ">", "<", "<=", ">=" };
        }

        /// <summary>
        /// Replays a saved query in order: table first, because selecting it loads the column tree
        /// and _columnList, then the checked columns, then the filter rows that need _columnList.
        /// Stops at the first step that reports an error and restores the default cursor on every
        /// exit path.
        /// </summary>
        private ErrorObject DeserializeForm(D365BCQuery query)
        {
            Cursor = Cursors.WaitCursor;

            var result = DeserializeTableName(query);

            if (result.IsError)
            {
                Cursor = Cursors.Default;
                return result;
            }

            result = DeserializeColumnNames(query);

            if (result.IsError)
            {
                Cursor = Cursors.Default;
                return result;
            }

            result = DeserializeFilterConditions(query);

            if (result.IsError)
            {
                Cursor = Cursors.Default;
                return result;
            }

            Cursor = Cursors.Default;

            return result;
        }

        /// <summary>
        /// Rebuilds one grid row per saved condition, variable conditions in the variables grid and
        /// the rest in the constants grid. Each combo value is looked up case-insensitively in the
        /// cell's own list and that list entry is assigned, so the cell holds an exact item; a
        /// saved value with no match leaves the cell empty. Any exception becomes one error
        /// message, and rows added before it stay.
        /// </summary>
        private ErrorObject DeserializeFilterConditions(D365BCQuery query)
        {
            var result = new ErrorObject();

            if (query.WhereConditions == null)
            {
                return result;
            }

            try
            {
                foreach (var queryWhereCondition in query.WhereConditions)
                {
                    if (queryWhereCondition.IsVariableCondition)
                    {
                        var newRowIndex = AddNewFilterByVariablesRow();
                        var cell = (DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[newRowIndex].Cells[0];
                        var objectToCheck = (cell.DataSource as List<string>)?.FirstOrDefault(v =>
                            v?.Equals(queryWhereCondition.ColumnName, StringComparison.InvariantCultureIgnoreCase) ??
                            false);
                        if (objectToCheck != null)
                        {
                            cell.Value = objectToCheck;
                        }

                        cell = (DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[newRowIndex].Cells[1];
                        objectToCheck = (cell.DataSource as List<string>)?.FirstOrDefault(v =>
                            v?.Equals(queryWhereCondition.Operator, StringComparison.InvariantCultureIgnoreCase) ??
                            false);
                        if (objectToCheck != null)
                        {
                            cell.Value = objectToCheck;
                        }

                        cell = (DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[newRowIndex].Cells[2];
                        objectToCheck = (cell.DataSource as List<string>)?.FirstOrDefault(v =>
                            v?.Equals(queryWhereCondition.VariableQualifiedName,
                                StringComparison.InvariantCultureIgnoreCase) ?? false);
                        if (objectToCheck != null)
                        {
                            cell.Value = objectToCheck;
                        }
                    }
                    else
                    {
                        var newRowIndex = AddNewFilterByConstantRow();
                        var cell = (DataGridViewComboBoxCell)grdCriteriaConstants.Rows[newRowIndex].Cells[0];
                        var objectToCheck = (cell.DataSource as List<string>)?.FirstOrDefault(v =>
                            v?.Equals(queryWhereCondition.ColumnName, StringComparison.InvariantCultureIgnoreCase) ??
                            false);
                        if (objectToCheck != null)
                        {
                            cell.Value = objectToCheck;
                        }

                        cell = (DataGridViewComboBoxCell)grdCriteriaConstants.Rows[newRowIndex].Cells[1];
                        objectToCheck = (cell.DataSource as List<string>)?.FirstOrDefault(v =>
                            v?.Equals(queryWhereCondition.Operator, StringComparison.InvariantCultureIgnoreCase) ??
                            false);
                        if (objectToCheck != null)
                        {
                            cell.Value = objectToCheck;
                        }

                        // Constant values are copied as stored, without any lookup.
                        var textBoxCell = (DataGridViewTextBoxCell)grdCriteriaConstants.Rows[newRowIndex].Cells[2];
                        textBoxCell.Value = queryWhereCondition.ColumnValue;
                    }
                }
            }
            catch (Exception)
            {
                result.SetError("Can't deserialize filter conditions.");
            }

            return result;
        }

        /// <summary>
        /// Checks each top-level tree node whose text equals a saved column name ignoring case;
        /// saved columns the table no longer has are skipped silently. ReadAttributes fills only
        /// the top level, so that is the only level searched.
        /// </summary>
        private ErrorObject DeserializeColumnNames(D365BCQuery query)
        {
            var result = new ErrorObject();

            if (query.Columns == null)
            {
                return result;
            }

            try
            {
                foreach (var queryColumn in query.Columns)
                {
                    var node = trvColumns.Nodes.OfType<TreeNode>().FirstOrDefault(n =>
                        n.Text.Equals(queryColumn.Name, StringComparison.InvariantCultureIgnoreCase));

                    if (node != null)
                    {
                        node.Checked = true;
                    }
                }

                // Checking nodes already fires AfterCheck; this call keeps the counter right even
                // when no node matched.
                SetSelectedColumnsCount();
            }
            catch (Exception)
            {
                result.SetError("Can't deserialize columns.");
            }

            return result;
        }

        /// <summary>
        /// Selects the table through SelectedValue, which matches on Name because ValueMember is
        /// Name. The selection change loads the columns the next step checks. Only an exception
        /// from the assignment is reported as a missing table.
        /// </summary>
        private ErrorObject DeserializeTableName(D365BCQuery query)
        {
            var result = new ErrorObject();

            try
            {
                cbxTables.SelectedValue = query?.TableName;
            }
            catch (Exception)
            {
                result.SetError("Table not found.");
            }

            return result;
        }

        /// <summary>
        /// Snapshot of the current controls as a query, used both for validation and for saving.
        /// </summary>
        private D365BCQuery SerializeForm()
        {
            D365BCQuery query = new D365BCQuery()
            {
                TableName = GetSelectedTableName(),
                Columns = GetSelectedColumns(),
                WhereConditions = GetFilterConditions()
            };

            return query;
        }

        private string GetSelectedTableName()
        {
            return (cbxTables.SelectedItem as D365BCTableInfo)?.Name;
        }

        /// <summary>
        /// Constant conditions come first, then variable conditions, and the saved query keeps that
        /// order.
        /// </summary>
        private List<FilterCondition> GetFilterConditions()
        {
            var filterConditionList = new List<FilterCondition>();

            filterConditionList.AddRange(GetFilterConditions(grdCriteriaConstants, false));

            filterConditionList.AddRange(GetFilterConditions(dgvCriteriaVariables, true));

            return filterConditionList;
        }

        /// <summary>
        /// Reads every row whether or not it is complete: empty cells become null strings. Cell 2
        /// holds the variable's qualified name for variable rows and the literal value for constant
        /// rows.
        /// </summary>
        private List<FilterCondition> GetFilterConditions(DataGridView dataGridView, bool isVariableValues)
        {
            var filterConditionList = new List<FilterCondition>();
            if (dataGridView.RowCount > 0)
            {
                for (var i = 0; i < dataGridView.RowCount; i++)
                {
                    var filterCondition = new FilterCondition(isVariableValues);

                    var attributeComboBoxCell = (DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[0];
                    var fyOperatorComboBoxCell = (DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[1];
                    if (isVariableValues)
                    {
                        var cell = (DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[2];
                        filterCondition.VariableQualifiedName = cell.Value?.ToString();
                    }
                    else
                    {
                        var cell = (DataGridViewTextBoxCell)dataGridView.Rows[i].Cells[2];
                        filterCondition.ColumnValue = cell.Value?.ToString();
                    }

                    filterCondition.ColumnName = attributeComboBoxCell.Value?.ToString();
                    filterCondition.Operator = fyOperatorComboBoxCell.Value?.ToString();
                    filterConditionList.Add(filterCondition);
                }
            }

            return filterConditionList;
        }

        /// <summary>
        /// Builds new TableColumn instances from the name, type, string length and id of each
        /// checked node's Tag, in tree order.
        /// </summary>
        private List<TableColumn> GetSelectedColumns()
        {
            var selectedList = new List<TableColumn>();

            foreach (TreeNode n in trvColumns.Nodes)
            {
                if (n.Checked)
                {
                    var a = (TableColumn)n.Tag;
                    var item = new TableColumn(a.Name, a.Type, a.StringLength, a.Id);
                    selectedList.Add(item);
                }
            }

            return selectedList;
        }

        /// <summary>
        /// _manager is re-read from the combo on every call and must be set, or this throws. The
        /// provider is acquired on first use, and again after another manager is chosen, and kept
        /// in _dataProvider.
        /// </summary>
        private D365BCDataProvider EnsureDataProvider()
        {
            var manager = cbxConnectionManagers.SelectedItem as ConnectionManager;
            if (manager != _manager)
            {
                _dataProvider = null;
            }
            _manager = manager;
            if (_manager == null)
            {
                throw new Exception(
                    "Connection manager is not selected! Please, select a connection manager from a list.");
            }

            if (_dataProvider == null)
            {
                // The cast throws if the manager returns anything other than a D365BCDataProvider,
                // and that exception propagates to the caller.
                _dataProvider = (D365BCDataProvider)_manager.AcquireConnection(null);
            }

            return _dataProvider;
        }

        /// <summary>
        /// Binds the provider's tables to cbxTables, which in turn drives column loading. An empty
        /// result is reported as an error and the previous table list is kept; any exception is
        /// folded into the returned error text instead of being thrown.
        /// </summary>
        public ErrorObject ReadEntities()
        {
            Cursor = Cursors.WaitCursor;
            var result = new ErrorObject();
            result.SetError(false, null);

            try
            {
                EnsureDataProvider();
                var tables = _dataProvider.GetAllTables();
                if (tables.Length > 0)
                {
                    cbxTables.DataSource = tables;
                }
                else
                {
                    result.SetError(true, "No Tables found.");
                }
            }
            catch (Exception ex)
            {
                result.SetError(true, "Error reading list of Tables. The following error was returned:\r\n\r\n" + ex.Message);
            }

            Cursor = Cursors.Default;
            return result;
        }

        /// <summary>
        /// Replaces the column tree with the selected table's columns, each node tagged with its
        /// TableColumn. If the provider call throws, the old tree stays, but the count label is
        /// still refreshed; errors come back in the result.
        /// </summary>
        private ErrorObject ReadAttributes(object tableName)
        {
            Cursor = Cursors.WaitCursor;
            var result = new ErrorObject();

            try
            {
                EnsureDataProvider();

                _columnList = _dataProvider.GetTableColumns(tableName?.ToString());

                trvColumns.Nodes.Clear();
                if (_columnList.Count > 0)
                {
                    foreach (var tableColumn in _columnList)
                    {
                        TreeNode newNode = new TreeNode();
                        newNode.Text = tableColumn.Name;
                        newNode.Tag = tableColumn;
                        trvColumns.Nodes.Add(newNode);
                    }
                }
            }
            catch (Exception ex)
            {
                result.SetError(true, "Error reading list of Columns. The following error was returned:\r\n\r\n" + ex.Message);
            }

            SetSelectedColumnsCount();
            Cursor = Cursors.Default;
            return result;
        }

        /// <summary>
        /// Dispatches on queryType: Preview fills the preview grid, Validate fetches a single row,
        /// and anything else rebuilds the component's first output from _columnList and the checked
        /// columns. Failures in EnsureDataProvider happen outside the try and reach the calling
        /// wrapper as exceptions; only the query step's errors come back in the result.
        /// </summary>
        private ErrorObject RunQuery(SQLQueryType queryType)
        {
            Cursor = Cursors.WaitCursor;
            var result = new ErrorObject();
            result.SetError(false, null);

            var dataProvider = EnsureDataProvider();

            // Read fresh from the controls on each call, so the output follows the current check
            // state.
            _selectedColumns = GetSelectedColumns();
            var filters = GetFilterConditions();

            if (!result.IsError)
            {
                try
                {
                    if (queryType == SQLQueryType.Preview)
                    {
                        RunPreviewQuery(dataProvider, _selectedColumns, filters);
                    }
                    else if (queryType == SQLQueryType.Validate)
                    {
                        RunValidateQuery(dataProvider, _selectedColumns, filters);
                    }
                    else
                    {
                        var objectDataReader = new D365BCDataReaderData();
                        objectDataReader.CreateColumnsFromDataTable(_metaData.OutputCollection[0],
                            _columnList, _selectedColumns);
                    }
                }
                catch (Exception ex)
                {
                    result.SetError(true, "Error fetching data. The following error occured:\r\n\r\n" + ex.Message);
                }
            }

            Cursor = Cursors.Default;
            return result;
        }

        /// <summary>
        /// Fetches at most one row, so only the success of the call matters; the returned table is
        /// dropped.
        /// </summary>
        private void RunValidateQuery(D365BCDataProvider dataProvider, List<TableColumn> attributesNameList,
            List<FilterCondition> filters)
        {
            FillInVariableValues(filters);
            dataProvider.GetData(GetSelectedTableName(), attributesNameList, 1, 0, filters);
        }

        /// <summary>
        /// Requests up to 100 rows, matching the preview label. Columns are cleared before
        /// rebinding so that columns from an earlier preview are not kept.
        /// </summary>
        private void RunPreviewQuery(D365BCDataProvider dataProvider, List<TableColumn> attributesNameList,
            List<FilterCondition> filters)
        {
            FillInVariableValues(filters);
            var dataTable = dataProvider.GetData(GetSelectedTableName(), attributesNameList,
                100, 0, filters);
            dgvPreview.Columns.Clear();
            dgvPreview.DataSource = dataTable;
        }

        /// <summary>
        /// Copies the current value of each variable into ColumnValue of every matching variable
        /// filter, comparing qualified names case-sensitively. DateTime values are written in
        /// invariant culture as year-month-day, a literal T, then 24-hour time, whatever the
        /// machine's locale; other values use ToString, and a null value gives null. Filters whose
        /// variable is not found keep their ColumnValue.
        /// </summary>
        private void FillInVariableValues(List<FilterCondition> filters)
        {
            if (filters == null || !filters.Any())
            {
                return;
            }

            foreach (var variableFilter in filters.Where(f => f.IsVariableCondition))
            {
                foreach (Variable variable in _variables)
                {
                    if (variableFilter.VariableQualifiedName == variable.QualifiedName)
                    {
                        if (variable.Value is DateTime)
                            variableFilter.ColumnValue = ((DateTime)variable.Value).ToString("yyyy-MM-ddTHH:mm:ss",
                                System.Globalization.CultureInfo.InvariantCulture);
                        else
                            variableFilter.ColumnValue = variable.Value?.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Throws instead of returning an error, so callers run it inside LogErrorWrapper, which
        /// then shows the exception text.
        /// </summary>
        private ErrorObject ValidateForm()
        {
            var query = SerializeForm();

            if (string.IsNullOrEmpty(query.TableName))
            {
                throw new Exception("A Table and at least one Column must be selected to save the Data Reader settings.");
            }

            if (query.Columns == null || !query.Columns.Any())
            {
                throw new Exception("At least one Column must be selected.");
            }

            return new ErrorObject();
        }

        /// <summary>
        /// Releases the connection held through _manager, if one was ever set.
        /// </summary>
        private void CloseApp()
        {
            _manager?.ReleaseConnection(null);
        }

        /// <summary>
        /// Runs a step that returns an ErrorObject and shows its ErrorText when it reports an
        /// error; thrown exceptions show their Message. Nothing escapes, so event handlers never
        /// crash the dialog.
        /// </summary>
        private static void LogErrorWrapper(Func<ErrorObject> func)
        {
            try
            {
                var result = func.Invoke();
                if (result.IsError)
                {
                    MessageBox.Show(result.ErrorText);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Overload for steps without a result: only thrown exceptions are shown.
        /// </summary>
        private static void LogErrorWrapper(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Each check raises AfterCheck, which already refreshes the counter for each node; the
        /// final call covers an empty tree.
        /// </summary>
        private void BtnSelectAllColums_Click(object sender, EventArgs e)
        {
            foreach (TreeNode t in trvColumns.Nodes)
            {
                t.Checked = true;
            }
            SetSelectedColumnsCount();
        }
        private void BtnUnSelectAllColumns_Click(object sender, EventArgs e)
        {
            foreach (TreeNode t in trvColumns.Nodes)
            {
                t.Checked = false;
            }
            SetSelectedColumnsCount();
        }

        /// <summary>
        /// Shows checked/total; for example, 3 checked out of 12 columns gives "3/12".
        /// </summary>
        private void SetSelectedColumnsCount()
        {
            var totalOfAttributes = trvColumns.Nodes.OfType<TreeNode>().Count();
            var selectedAttributes = trvColumns.Nodes.OfType<TreeNode>().Where(x => x.Checked).Count();
            labelSelCol.Text = string.Format($"{selectedAttributes}/{totalOfAttributes}");
        }

        private void TrvColumns_AfterCheck(object sender, TreeViewEventArgs e)
        {
            SetSelectedColumnsCount();
        }

        #endregion

        #region Infrastructure

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button buttonRemoveCriteriaConstants;
        private System.Windows.Forms.Button buttonAddCriteriaConstants;
        private System.Windows.Forms.DataGridView grdCriteriaConstants;
        private System.Windows.Forms.Button buttonRemoveCriteriaVariables;
        private System.Windows.Forms.Button buttonAddCriteriaVariables;
        private System.Windows.Forms.DataGridView dgvCriteriaVariables;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Label LabelPreview;
        private System.Windows.Forms.DataGridView dgvPreview;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TreeView trvColumns;
        private System.Windows.Forms.Label labelAttributes;
        private System.Windows.Forms.Label labelCriteria;
        private System.Windows.Forms.Label labelEntity;
        private System.Windows.Forms.ComboBox cbxTables;
        private System.Windows.Forms.Button btnLoadEntities;
        private System.Windows.Forms.Label labelConnectionManager2;
        private System.Windows.Forms.ComboBox cbxConnectionManagers;
        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.TextBox textBoxExplanation;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnUnSelectAllColumns;
        private System.Windows.Forms.Button btnSelectAllColumns;
        private System.Windows.Forms.Label labelSelCol;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage3;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private DataGridViewComboBoxColumn Variable;
        private DataGridViewComboBoxColumn clmAttribute;
        private DataGridViewComboBoxColumn clmOperator;
        private DataGridViewTextBoxColumn clmValue;
        /// <summary>
        /// Package connections, variables and component metadata passed to the constructor and kept
        /// for the dialog's lifetime.
        /// </summary>
        private readonly Connections _connections;
        private readonly Variables _variables;
        private readonly IDTSComponentMetaData100 _metaData;
        /// <summary>
        /// Design-time wrapper created on the first OK and used to set the Query property.
        /// </summary>
        private CManagedComponentWrapper _designTimeInstance;

        /// <summary>
        /// Designer-built layout, where several settings carry behavior: both criteria grids
        /// disallow user-added rows, so rows come only from the plus buttons; cbxTables uses Name
        /// as both display and value member, which DeserializeTableName relies on; the column tree
        /// shows checkboxes on a flat list; Cancel closes through its DialogResult without saving;
        /// the form size is fixed.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(D365BCDataReaderEditorUIForm));
            tabPage2 = new TabPage();
            buttonRemoveCriteriaConstants = new Button();
            buttonAddCriteriaConstants = new Button();
            grdCriteriaConstants = new DataGridView();
            clmAttribute = new DataGridViewComboBoxColumn();
            clmOperator = new DataGridViewComboBoxColumn();
            clmValue = new DataGridViewTextBoxColumn();
            buttonRemoveCriteriaVariables = new Button();
            buttonAddCriteriaVariables = new Button();
            dgvCriteriaVariables = new DataGridView();
            dataGridViewComboBoxColumn1 = new DataGridViewComboBoxColumn();
            dataGridViewComboBoxColumn2 = new DataGridViewComboBoxColumn();
            Variable = new DataGridViewComboBoxColumn();
            tabPage1 = new TabPage();
            tabControl1 = new TabControl();
            LabelPreview = new Label();
            dgvPreview = new DataGridView();
            btnPreview = new Button();
            btnCancel = new Button();
            btnOk = new Button();
            trvColumns = new TreeView();
            labelAttributes = new Label();
            labelCriteria = new Label();
            labelEntity = new Label();
            cbxTables = new ComboBox();
            btnLoadEntities = new Button();
            labelConnectionManager2 = new Label();
            cbxConnectionManagers = new ComboBox();
            textBoxExplanationText = new TextBox();
            textBoxExplanation = new TextBox();
            pictureBox1 = new PictureBox();
            btnUnSelectAllColumns = new Button();
            btnSelectAllColumns = new Button();
            labelSelCol = new Label();
            tabPage4 = new TabPage();
            tabControl2 = new TabControl();
            tabPage3 = new TabPage();
            tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grdCriteriaConstants).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvCriteriaVariables).BeginInit();
            tabPage1.SuspendLayout();
            tabControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvPreview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            tabPage4.SuspendLayout();
            tabControl2.SuspendLayout();
            tabPage3.SuspendLayout();
            SuspendLayout();
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(buttonRemoveCriteriaConstants);
            tabPage2.Controls.Add(buttonAddCriteriaConstants);
            tabPage2.Controls.Add(grdCriteriaConstants);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new System.Drawing.Size(604, 109);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Constants";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // buttonRemoveCriteriaConstants
            // 
            buttonRemoveCriteriaConstants.Image = Resources.Minus;
            buttonRemoveCriteriaConstants.Location = new System.Drawing.Point(567, 6);
            buttonRemoveCriteriaConstants.Name = "buttonRemoveCriteriaConstants";
            buttonRemoveCriteriaConstants.Size = new System.Drawing.Size(14, 14);
            buttonRemoveCriteriaConstants.TabIndex = 43;
            buttonRemoveCriteriaConstants.UseVisualStyleBackColor = true;
            buttonRemoveCriteriaConstants.Click += ButtonRemoveCriteria_Click;
            // 
            // buttonAddCriteriaConstants
            // 
            buttonAddCriteriaConstants.Image = Resources.plus;
            buttonAddCriteriaConstants.Location = new System.Drawing.Point(583, 6);
            buttonAddCriteriaConstants.Name = "buttonAddCriteriaConstants";
            buttonAddCriteriaConstants.Size = new System.Drawing.Size(14, 14);
            buttonAddCriteriaConstants.TabIndex = 42;
            buttonAddCriteriaConstants.UseVisualStyleBackColor = true;
            buttonAddCriteriaConstants.Click += ButtonAddCriteria_Click;
            // 
            // grdCriteriaConstants
            // 
            grdCriteriaConstants.AllowUserToAddRows = false;
            grdCriteriaConstants.AllowUserToDeleteRows = false;
            grdCriteriaConstants.AllowUserToResizeColumns = false;
            grdCriteriaConstants.AllowUserToResizeRows = false;
            grdCriteriaConstants.BackgroundColor = System.Drawing.Color.White;
            grdCriteriaConstants.BorderStyle = BorderStyle.Fixed3D;
            grdCriteriaConstants.CellBorderStyle = DataGridViewCellBorderStyle.None;
            grdCriteriaConstants.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            grdCriteriaConstants.Columns.AddRange(new DataGridViewColumn[] { clmAttribute, clmOperator, clmValue });
            grdCriteriaConstants.Dock = DockStyle.Fill;
            grdCriteriaConstants.EditMode = DataGridViewEditMode.EditOnEnter;
            grdCriteriaConstants.Location = new System.Drawing.Point(3, 3);
            grdCriteriaConstants.Name = "grdCriteriaConstants";
            grdCriteriaConstants.RowHeadersVisible = false;
            grdCriteriaConstants.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdCriteriaConstants.Size = new System.Drawing.Size(598, 103);
            grdCriteriaConstants.TabIndex = 33;
            grdCriteriaConstants.CurrentCellDirtyStateChanged += GrdCriteria_CurrentCellDirtyStateChanged;
            // 
            // clmAttribute
            // 
            clmAttribute.FlatStyle = FlatStyle.Flat;
            clmAttribute.HeaderText = "Attribute";
            clmAttribute.Name = "clmAttribute";
            clmAttribute.Width = 250;
            // 
            // clmOperator
            // 
            clmOperator.FlatStyle = FlatStyle.Flat;
            clmOperator.HeaderText = "Operator";
            clmOperator.Name = "clmOperator";
            clmOperator.Resizable = DataGridViewTriState.False;
            clmOperator.Width = 55;
            // 
            // clmValue
            // 
            clmValue.HeaderText = "Value";
            clmValue.Name = "clmValue";
            clmValue.Resizable = DataGridViewTriState.True;
            clmValue.Width = 250;
            // 
            // buttonRemoveCriteriaVariables
            // 
            buttonRemoveCriteriaVariables.Image = Resources.Minus;
            buttonRemoveCriteriaVariables.Location = new System.Drawing.Point(567, 6);
            buttonRemoveCriteriaVariables.Name = "buttonRemoveCriteriaVariables";
            buttonRemoveCriteriaVariables.Size = new System.Drawing.Size(14, 14);
            buttonRemoveCriteriaVariables.TabIndex = 47;
            buttonRemoveCriteriaVariables.UseVisualStyleBackColor = true;
            buttonRemoveCriteriaVariables.Click += ButtonRemoveCriteriaVariables_Click;
            // 
            // buttonAddCriteriaVariables
            // 
            buttonAddCriteriaVariables.Image = Resources.plus;
            buttonAddCriteriaVariables.Location = new System.Drawing.Point(583, 6);
            buttonAddCriteriaVariables.Name = "buttonAddCriteriaVariables";
            buttonAddCriteriaVariables.Size = new System.Drawing.Size(14, 14);
            buttonAddCriteriaVariables.TabIndex = 46;
            buttonAddCriteriaVariables.UseVisualStyleBackColor = true;
            buttonAddCriteriaVariables.Click += ButtonAddCriteriaVariables_Click;
            // 
            // dgvCriteriaVariables
            // 
            dgvCriteriaVariables.AllowUserToAddRows = false;
            dgvCriteriaVariables.AllowUserToDeleteRows = false;
            dgvCriteriaVariables.AllowUserToResizeColumns = false;
            dgvCriteriaVariables.AllowUserToResizeRows = false;
            dgvCriteriaVariables.BackgroundColor = System.Drawing.Color.White;
            dgvCriteriaVariables.BorderStyle = BorderStyle.Fixed3D;
            dgvCriteriaVariables.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvCriteriaVariables.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvCriteriaVariables.Columns.AddRange(new DataGridViewColumn[] { dataGridViewComboBoxColumn1, dataGridViewComboBoxColumn2, Variable });
            dgvCriteriaVariables.Dock = DockStyle.Fill;
            dgvCriteriaVariables.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvCriteriaVariables.Location = new System.Drawing.Point(3, 3);
            dgvCriteriaVariables.Name = "dgvCriteriaVariables";
            dgvCriteriaVariables.RowHeadersVisible = false;
            dgvCriteriaVariables.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCriteriaVariables.Size = new System.Drawing.Size(598, 103);
            dgvCriteriaVariables.TabIndex = 45;
            // 
            // dataGridViewComboBoxColumn1
            // 
            dataGridViewComboBoxColumn1.FlatStyle = FlatStyle.Flat;
            dataGridViewComboBoxColumn1.HeaderText = "Attribute";
            dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            dataGridViewComboBoxColumn1.Width = 250;
            // 
            // dataGridViewComboBoxColumn2
            // 
            dataGridViewComboBoxColumn2.FlatStyle = FlatStyle.Flat;
            dataGridViewComboBoxColumn2.HeaderText = "Operator";
            dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
            dataGridViewComboBoxColumn2.Resizable = DataGridViewTriState.False;
            dataGridViewComboBoxColumn2.Width = 55;
            // 
            // Variable
            // 
            Variable.HeaderText = "Variable";
            Variable.Name = "Variable";
            Variable.Width = 250;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(buttonRemoveCriteriaVariables);
            tabPage1.Controls.Add(buttonAddCriteriaVariables);
            tabPage1.Controls.Add(dgvCriteriaVariables);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new System.Drawing.Size(604, 109);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Variables";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Location = new System.Drawing.Point(6, 28);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(612, 135);
            tabControl1.TabIndex = 62;
            // 
            // LabelPreview
            // 
            LabelPreview.AutoSize = true;
            LabelPreview.Location = new System.Drawing.Point(16, 432);
            LabelPreview.Margin = new Padding(3);
            LabelPreview.Name = "LabelPreview";
            LabelPreview.Size = new System.Drawing.Size(223, 13);
            LabelPreview.TabIndex = 61;
            LabelPreview.Text = "Preview query results (up to the first 100 rows)";
            // 
            // dgvPreview
            // 
            dgvPreview.AllowUserToAddRows = false;
            dgvPreview.AllowUserToDeleteRows = false;
            dgvPreview.Location = new System.Drawing.Point(16, 451);
            dgvPreview.MultiSelect = false;
            dgvPreview.Name = "dgvPreview";
            dgvPreview.ReadOnly = true;
            dgvPreview.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dgvPreview.ShowCellToolTips = false;
            dgvPreview.ShowEditingIcon = false;
            dgvPreview.Size = new System.Drawing.Size(635, 104);
            dgvPreview.TabIndex = 60;
            // 
            // btnPreview
            // 
            btnPreview.CausesValidation = false;
            btnPreview.Location = new System.Drawing.Point(15, 397);
            btnPreview.Name = "btnPreview";
            btnPreview.Size = new System.Drawing.Size(95, 30);
            btnPreview.TabIndex = 59;
            btnPreview.Text = "Preview...";
            btnPreview.UseVisualStyleBackColor = true;
            btnPreview.Click += BtnPreview_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(556, 571);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(95, 30);
            btnCancel.TabIndex = 58;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            btnOk.Location = new System.Drawing.Point(455, 571);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(95, 30);
            btnOk.TabIndex = 57;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += BtnOk_Click;
            // 
            // trvColumns
            // 
            trvColumns.BackColor = System.Drawing.Color.White;
            trvColumns.CheckBoxes = true;
            trvColumns.Location = new System.Drawing.Point(6, 23);
            trvColumns.Name = "trvColumns";
            trvColumns.ShowLines = false;
            trvColumns.ShowPlusMinus = false;
            trvColumns.ShowRootLines = false;
            trvColumns.Size = new System.Drawing.Size(599, 123);
            trvColumns.TabIndex = 55;
            trvColumns.AfterCheck += TrvColumns_AfterCheck;
            // 
            // labelAttributes
            // 
            labelAttributes.AutoSize = true;
            labelAttributes.Location = new System.Drawing.Point(4, 4);
            labelAttributes.Margin = new Padding(3);
            labelAttributes.Name = "labelAttributes";
            labelAttributes.Size = new System.Drawing.Size(47, 13);
            labelAttributes.TabIndex = 54;
            labelAttributes.Text = "Columns";
            // 
            // labelCriteria
            // 
            labelCriteria.AutoSize = true;
            labelCriteria.Location = new System.Drawing.Point(7, 9);
            labelCriteria.Margin = new Padding(3);
            labelCriteria.Name = "labelCriteria";
            labelCriteria.Size = new System.Drawing.Size(58, 13);
            labelCriteria.TabIndex = 53;
            labelCriteria.Text = "Criteria List";
            // 
            // labelEntity
            // 
            labelEntity.AutoSize = true;
            labelEntity.Location = new System.Drawing.Point(13, 132);
            labelEntity.Margin = new Padding(3);
            labelEntity.Name = "labelEntity";
            labelEntity.Size = new System.Drawing.Size(34, 13);
            labelEntity.TabIndex = 52;
            labelEntity.Text = "Table";
            // 
            // cbxTables
            // 
            cbxTables.DisplayMember = "Name";
            cbxTables.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxTables.FormattingEnabled = true;
            cbxTables.Location = new System.Drawing.Point(16, 151);
            cbxTables.Name = "cbxTables";
            cbxTables.Size = new System.Drawing.Size(634, 21);
            cbxTables.TabIndex = 51;
            cbxTables.ValueMember = "Name";
            cbxTables.SelectedIndexChanged += CbxTables_SelectedIndexChanged;
            // 
            // btnLoadEntities
            // 
            btnLoadEntities.Location = new System.Drawing.Point(533, 101);
            btnLoadEntities.Name = "btnLoadEntities";
            btnLoadEntities.Size = new System.Drawing.Size(117, 23);
            btnLoadEntities.TabIndex = 50;
            btnLoadEntities.Text = "Load Tables";
            btnLoadEntities.UseVisualStyleBackColor = true;
            btnLoadEntities.Click += BtnLoadEntities_Click;
            // 
            // labelConnectionManager2
            // 
            labelConnectionManager2.AutoSize = true;
            labelConnectionManager2.Location = new System.Drawing.Point(12, 83);
            labelConnectionManager2.Margin = new Padding(3); 
            labelConnectionManager2.Name = "labelConnectionManager2";
            labelConnectionManager2.Size = new System.Drawing.Size(193, 13);
            labelConnectionManager2.TabIndex = 49;
            labelConnectionManager2.Text = "Dynamics 365 BC Connection Manager";
            // 
            // cbxConnectionManagers
            // 
            cbxConnectionManagers.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxConnectionManagers.FormattingEnabled = true;
            cbxConnectionManagers.Location = new System.Drawing.Point(15, 102);
            cbxConnectionManagers.Name = "cbxConnectionManagers";
            cbxConnectionManagers.Size = new System.Drawing.Size(501, 21);
            cbxConnectionManagers.TabIndex = 48;
            // 
            // textBoxExplanationText
            //
            textBoxExplanationText.BackColor = System.Drawing.Color.White;
            textBoxExplanationText.BorderStyle = BorderStyle.None;
            textBoxExplanationText.Location = new System.Drawing.Point(85, 38);
            textBoxExplanationText.Multiline = true;
            textBoxExplanationText.Name = "textBoxExplanationText";
            textBoxExplanationText.ReadOnly = true;
            textBoxExplanationText.Size = new System.Drawing.Size(518, 51);
            textBoxExplanationText.TabIndex = 47;
            textBoxExplanationText.TabStop = false;
            textBoxExplanationText.Text = "Select a MELMETIX for Dynamics 365 BC connection manager, click Load Tables and specify the Table and Columns to extract.\r\n";
            // 
            // textBoxExplanation
            // 
            textBoxExplanation.BackColor = System.Drawing.Color.White;
            textBoxExplanation.BorderStyle = BorderStyle.None;
            textBoxExplanation.Location = new System.Drawing.Point(85, 12);
            textBoxExplanation.Multiline = true;
            textBoxExplanation.Name = "textBoxExplanation";
            textBoxExplanation.ReadOnly = true;
            textBoxExplanation.Size = new System.Drawing.Size(518, 20);
            textBoxExplanation.TabIndex = 46;
            textBoxExplanation.TabStop = false;
            textBoxExplanation.Text = "Configure the properties used by a data flow to obtain data from MS Dynamics 365 BC.\r\n";
            // 
            // pictureBox1
            // 
            pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBox1.Enabled = false;
            pictureBox1.Image = Resources.SSIS64;
            pictureBox1.InitialImage = null;
            pictureBox1.Location = new System.Drawing.Point(12, 12);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(64, 64);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 45;
            pictureBox1.TabStop = false;
            // 
            // btnUnSelectAllColumns
            // 
            btnUnSelectAllColumns.Image =Resources.Minus;
            btnUnSelectAllColumns.Location = new System.Drawing.Point(591, 3);
            btnUnSelectAllColumns.Name = "btnUnSelectAllColumns";
            btnUnSelectAllColumns.Size = new System.Drawing.Size(14, 14);
            btnUnSelectAllColumns.TabIndex = 65;
            btnUnSelectAllColumns.UseVisualStyleBackColor = true;
            btnUnSelectAllColumns.Click += BtnUnSelectAllColumns_Click;
            // 
            // btnSelectAllColumns
            // 
            btnSelectAllColumns.Image = Resources.plus;
            btnSelectAllColumns.Location = new System.Drawing.Point(571, 3);
            btnSelectAllColumns.Name = "btnSelectAllColumns";
            btnSelectAllColumns.Size = new System.Drawing.Size(14, 14);
            btnSelectAllColumns.TabIndex = 64;
            btnSelectAllColumns.UseVisualStyleBackColor = true;
            btnSelectAllColumns.Click += BtnSelectAllColums_Click;
            // 
            // labelSelCol
            // 
            labelSelCol.AutoSize = true;
            labelSelCol.Location = new System.Drawing.Point(581, 149);
            labelSelCol.Name = "labelSelCol";
            labelSelCol.Size = new System.Drawing.Size(24, 13);
            labelSelCol.TabIndex = 66;
            labelSelCol.Text = "0/0";
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add(labelCriteria);
            tabPage4.Controls.Add(tabControl1);
            tabPage4.Location = new System.Drawing.Point(4, 22);
            tabPage4.Name = "tabPage4";
            tabPage4.Padding = new Padding(3);
            tabPage4.Size = new System.Drawing.Size(624, 173);
            tabPage4.TabIndex = 1;
            tabPage4.Text = "Criteria";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            tabControl2.Controls.Add(tabPage3);
            tabControl2.Controls.Add(tabPage4);
            tabControl2.Location = new System.Drawing.Point(12, 193);
            tabControl2.Name = "tabControl2";
            tabControl2.SelectedIndex = 0;
            tabControl2.Size = new System.Drawing.Size(632, 195);
            tabControl2.TabIndex = 67;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(trvColumns);
            tabPage3.Controls.Add(labelSelCol);
            tabPage3.Controls.Add(labelAttributes);
            tabPage3.Controls.Add(btnUnSelectAllColumns);
            tabPage3.Controls.Add(btnSelectAllColumns);
            tabPage3.Location = new System.Drawing.Point(4, 22);
            tabPage3.Name = "tabPage3";
            tabPage3.Padding = new Padding(3);
            tabPage3.Size = new System.Drawing.Size(624, 169);
            tabPage3.TabIndex = 0;
            tabPage3.Text = "Query";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // D365BCDataReaderEditorUIForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(662, 613);
            Controls.Add(tabControl2);
            Controls.Add(LabelPreview);
            Controls.Add(dgvPreview);
            Controls.Add(btnPreview);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(labelEntity);
            Controls.Add(cbxTables);
            Controls.Add(btnLoadEntities);
            Controls.Add(labelConnectionManager2);
            Controls.Add(cbxConnectionManagers);
            Controls.Add(textBoxExplanationText);
            Controls.Add(textBoxExplanation);
            Controls.Add(pictureBox1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(678, 652);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(678, 652);
            Name = "D365BCDataReaderEditorUIForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "DataReader Source for MS Dynamics 365 BC";
            tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)grdCriteriaConstants).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvCriteriaVariables).EndInit();
            tabPage1.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvPreview).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            tabPage4.ResumeLayout(false);
            tabPage4.PerformLayout();
            tabControl2.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            tabPage3.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Selects what RunQuery does; RunQuery treats any value other than Preview or Validate as
        /// Reinitialize.
        /// </summary>
        private enum SQLQueryType
        {
            Validate = 0,
            Preview,
            Reinitialize
        }
    }

    #endregion
}
