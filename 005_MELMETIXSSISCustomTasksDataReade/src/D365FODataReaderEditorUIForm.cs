/*
 * Provides the SSIS design-time editor dialog for a data-flow component that reads tables from a
 * Dynamics 365 FO connection manager. The constructor lists the package's connection managers with
 * a matching creation name, loads the table list through the provider acquired from the selected
 * manager, and restores the dialog from the component's "Query" custom property via QueryMapper.
 * Choosing a table reloads the column tree. Criteria grids for constants and for variables, and
 * the Valid Time State options tab, are then turned into a D365Query. OK validates that query,
 * saves it back to the "Query" property together with the connection ID, and rebuilds the output
 * columns. Event handlers run their work through LogErrorWrapper, which turns exceptions and
 * returned errors into message boxes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;
using System.Globalization;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO
{
    partial class D365FODataReaderEditorUIForm : Form
    {
        /// <summary>
        /// Reassigned by every EnsureDataProvider call from the currently selected manager, so it
        /// always follows the combo box rather than the manager chosen when the dialog opened.
        /// </summary>
        private D365DataProvider _dataProvider;
        /// <summary>
        /// The manager last resolved by EnsureDataProvider; CloseApp releases the connection
        /// through it.
        /// </summary>
        private ConnectionManager _manager;
        /// <summary>
        /// Query read from the component's "Query" property in the constructor; it is only used
        /// there to restore the controls.
        /// </summary>
        private D365Query _query;
        /// <summary>
        /// Full column list of the current table, set by ReadAttributes. It supplies the Attribute
        /// drop-down of each new criteria row and the Reinitialize step, so it is null until a
        /// table has been read and adding a criteria row before that throws inside the wrapper.
        /// </summary>
        private List<TableColumn> _columnList;
        /// <summary>
        /// Snapshot of the checked columns taken by RunQuery at the moment it runs.
        /// </summary>
        private List<TableColumn> _selectedColumns;
        /// <summary>
        /// Whole-string match of four digits, dash, two, dash, two, "T", then two:two:two digits,
        /// so "2011-01-01T00:00:00" passes and "2011-01-01 00:00:00" fails on the space. Only digit
        /// counts are checked, so "2011-13-40T99:99:99" also passes.
        /// </summary>
        private readonly Regex _dateTimeRegex = new Regex(@"^(?<dateTime>(?<year>\d{4})-(?<month>\d{2})-(?<day>\d{2})T(?<hours>\d{2}):(?<minutes>\d{2}):(?<seconds>\d{2}))$", RegexOptions.Compiled);
        /// <summary>
        /// Anchored at both ends, so a date followed by a time part, such as "2011-01-01T00:00:00",
        /// does not match.
        /// </summary>
        private readonly Regex _dateRegex = new Regex(@"^(?<date>(?<year>\d{4})-(?<month>\d{2})-(?<day>\d{2}))$", RegexOptions.Compiled);

        private readonly Connections _connections;
        /// <summary>
        /// Package variables; they fill every variable drop-down and supply the values substituted
        /// when a preview runs.
        /// </summary>
        private readonly Variables _variables;
        /// <summary>
        /// Component metadata used for the runtime connection, the "Query" property, the
        /// design-time instance and the output collection.
        /// </summary>
        private readonly IDTSComponentMetaData100 _metaData;
        /// <summary>
        /// Created on the first successful OK by _metaData.Instantiate and reused if OK is pressed
        /// again.
        /// </summary>
        private CManagedComponentWrapper _designTimeInstance;

        public D365FODataReaderEditorUIForm(Connections cons, Variables vars, IDTSComponentMetaData100 md)
        {
            _variables = vars;
            _connections = cons;
            _metaData = md;
            // Controls must exist before anything below touches them.
            InitializeComponent();

            // Hides all option controls and selects the first query type, "current"; that
            // selection fires the query-type handler, which shows only the current description.
            InitializeValidQueryTypeControls();

            // Holds the ID of the connection manager already referenced by the component; it stays
            // empty when there is none or the ID is unknown to the package.
            string existingConnectionManagerName = "";

            // A new component may have no runtime connection yet, so the collection is checked
            // before index 0 is read.
            if (_metaData.RuntimeConnectionCollection.Count > 0 && _metaData.RuntimeConnectionCollection[0] != null)
            {
                //read connection manager id
                IDTSRuntimeConnection100 rc = _metaData.RuntimeConnectionCollection[0];
                if (rc != null
                    && (rc.ConnectionManagerID.Length > 0)
                    && cons.Contains(rc.ConnectionManagerID))
                {
                    existingConnectionManagerName = cons[rc.ConnectionManagerID].ID;
                }
            }

            // Items are the ConnectionManager objects themselves; DisplayMember only controls
            // which property is shown.
            cbxConnectionManagers.DisplayMember = "Name";
            foreach (ConnectionManager connection in cons)
            {
                // Both sides are upper-cased, so the creation-name match ignores case.
                if (connection.CreationName.ToUpper() == "MELMETIX - Dynamics 365 FO".ToUpper())
                {
                    cbxConnectionManagers.Items.Add(connection);
                    // Preselects the manager whose ID, compared without case, equals the one the
                    // component already uses.
                    if (string.Compare(connection.ID, existingConnectionManagerName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        cbxConnectionManagers.SelectedItem = connection;
                    }
                }
            }

            // With no preselected manager the dialog opens empty; the user must pick a manager and
            // press Load Tables.
            if (cbxConnectionManagers.SelectedIndex == -1) { return; }

            // Binding the table list selects its first item, which fires
            // cbxTables_SelectedIndexChanged and loads that table's columns before the saved query
            // is applied.
            var errorObj = ReadEntities();

            if (errorObj.IsError == false)
            {
                // Null-conditional access passes null to Deserialize when the property has no
                // value.
                var queryRaw = _metaData.CustomPropertyCollection["Query"]?.Value?.ToString();
                QueryMapper queryMapper = new QueryMapper();
                _query = queryMapper.Deserialize(queryRaw);

                // Table, columns, filters and options are restored only when the mapper returned a
                // query.
                if (_query != null)
                {
                    errorObj = DeserializeForm(_query);
                }
                else
                {
                    MessageBox.Show(errorObj.ErrorText);
                }

                // A restore error is shown, but the dialog still opens with whatever part was
                // restored.
                if (errorObj.IsError == true)
                {
                    MessageBox.Show(errorObj.ErrorText);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A failure to list tables is reported and the dialog opens without tables.
                MessageBox.Show(errorObj.ErrorText);
            }
        }

        #region user control events

        private void btnLoadEntities_Click(object sender, EventArgs e)
        {
            // Goes through the Func overload so that the ErrorObject returned by ReadEntities is
            // shown as well as any exception.
            LogErrorWrapper(ReadEntities);
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // ValidateForm throws on bad input, so the wrapper shows that message and no query is
            // sent; on success the grid receives up to the first 100 rows.
            LogErrorWrapper(() =>
            {            
                ErrorObject errorObject = ValidateForm();
                if (!errorObject.IsError)
                    errorObject = RunQuery(SQLQueryType.Preview);

                return errorObject;
            });
        }

        /// <summary>
        /// Steps run in this order: validate, create the design-time instance, store the connection
        /// ID on runtime connection 0, write the serialized query to "Query", release the
        /// connection, set DialogResult, then rebuild output columns. Because DialogResult is set
        /// inside the handler, the form closes only after the Reinitialize step has returned.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                ErrorObject errorObject = ValidateForm();

                if (!errorObject.IsError)
                {
                    if (_designTimeInstance == null)
                    {
                        _designTimeInstance = _metaData.Instantiate();
                    }

                    // Runtime connection 0 is assumed to exist here, and the selected item is cast
                    // straight to ConnectionManager.
                    _metaData.RuntimeConnectionCollection[0].ConnectionManagerID = ((ConnectionManager)cbxConnectionManagers.SelectedItem).ID;

                    var v = new QueryMapper();
                    var f = SerializeForm();
                    // The serialized text is written through the design-time instance so that the
                    // component receives the new "Query" value through its property setter.
                    var w = v.Serialize(f);
                    _designTimeInstance.SetComponentProperty("Query", w);

                    // Releases the connection acquired through _manager; the Reinitialize call
                    // below acquires it again through EnsureDataProvider.
                    CloseApp();

                    DialogResult = DialogResult.OK;
                }
                                
                // Rebuilds output 0 from _columnList and the checked columns; an error here is
                // shown by the wrapper after DialogResult is already OK.
                if (!errorObject.IsError)
                    errorObject = RunQuery(SQLQueryType.Reinitialize);

                return errorObject;
            });
        }

        private void cbxTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the Action overload, so errors surface only as exceptions.
            LogErrorWrapper(CbxTables_SelectedIndexChanged);
        }

        /// <summary>
        /// Reloads the column tree for the selected table and then shows or hides the notice about
        /// valid time state options.
        /// </summary>
        private void CbxTables_SelectedIndexChanged()
        {
            // Null when nothing is selected, for example while the table list is being rebound;
            // ReadAttributes then asks the provider for null.
            string tableName = (cbxTables.SelectedItem as AxTableInfo)?.Name;
            ErrorObject errorObject = ReadAttributes(tableName);
            // Thrown so that LogErrorWrapper shows why the columns could not be listed.
            if (errorObject.IsError)
                throw new Exception(errorObject.ErrorText);
            // A second provider call; the notice stays hidden when no table info comes back or its
            // flag is false.
            AxTableInfo tableInfo = _dataProvider.GetTableInfo(tableName);
            lblIsValidTimeStateTableNotification.Visible = tableInfo?.IsValidTimeStateTable ?? false;
        }

        /// <summary>
        /// Commits a combo-box choice immediately so the cell Value holds it without leaving the
        /// cell. This handler is wired to the constants grid only.
        /// </summary>
        private void grdCriteria_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                if (grdCriteriaConstants.IsCurrentCellDirty)
                    grdCriteriaConstants.CommitEdit(DataGridViewDataErrorContexts.Commit);
            });
        }

        private void buttonAddCriteria_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                // Enables the remove button once a row exists to remove.
                buttonRemoveCriteriaConstants.Enabled = true;
                AddNewFilterByConstantRow();
            });
        }

        private void buttonAddCriteriaVariables_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                // Same as the constants grid, but the new row's third cell lists package variables
                // instead of taking typed text.
                buttonRemoveCriteriaVariables.Enabled = true;
                AddNewFilterByVariablesRow();
            });
        }

        private void buttonRemoveCriteriaVariables_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                RemoveCriteriaRow(dgvCriteriaVariables);
            });
        }

        /// <summary>
        /// Removes only the first selected row, that is the one with the lowest index; with
        /// full-row selection this is the clicked row. Nothing happens when no row is selected, and
        /// the break stops the loop before indexes shift after the removal.
        /// </summary>
        private void RemoveCriteriaRow(DataGridView dataGridView)
        {
            if (dataGridView.RowCount > 0)
                for (int row = 0; row < dataGridView.RowCount; row++)
                    if (dataGridView.Rows[row].Selected)
                    {
                        dataGridView.Rows.RemoveAt(row);
                        break;
                    }       
        }

        private void buttonRemoveCriteria_Click(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                RemoveCriteriaRow(grdCriteriaConstants);
            });
        }

        /// <summary>
        /// Hides every option control first, so switching type never leaves controls of the
        /// previous type on screen, then shows the set for the chosen type.
        /// </summary>
        private void cbxValidTimeStateQueryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                HideValidQueryTypeControls();

                var selected = cbxValidTimeStateQueryType.SelectedItem?.ToString();
                // A cleared selection leaves everything hidden.
                if (string.IsNullOrEmpty(selected))
                    return;
                // The item is compared with FormText without regard to case.
                if (cbxValidTimeStateQueryType.SelectedItem.ToString().Equals(FormText.current, StringComparison.InvariantCultureIgnoreCase))
                {
                    ShowControls(
                        lblValidTimeStateQyeryTypeCurrentDescription
                    );
                }

                if (cbxValidTimeStateQueryType.SelectedItem.ToString().Equals(FormText.asOf, StringComparison.InvariantCultureIgnoreCase))
                {
                    ShowControls(
                        lblValidTimeStateQyeryTypeAsOfDescription,
                        lblValidTimeStateQyeryTypeAsOfDate,
                        cbxAsOfDateType,
                        cbxAsOfDateVariables,
                        txbAsOfDateConstant,
                        cbAsOfDateIsDateTime
                    );

                    // Index 0 is "Variable" in the designer items; setting it fires
                    // cbxAsOfDateType_SelectedIndexChanged, which shows the variable list and
                    // hides the constant box.
                    cbxAsOfDateType.SelectedIndex = 0;
                }

                if (cbxValidTimeStateQueryType.SelectedItem.ToString().Equals(FormText.range, StringComparison.InvariantCultureIgnoreCase))
                {
                    ShowControls(
                        lblValidTimeStateQyeryTypeRangeDescription,
                        lblValidTimeStateQyeryTypeRangeDateFrom,
                        cbxRangeFromDateType,
                        cbxRangeFromDateVariables,
                        txbRangeFromDateConstant,
                        lblValidTimeStateQyeryTypeRangeDateTo,
                        cbxRangeToDateType,
                        cbxRangeToDateVariables,
                        txbRangeToDateConstant,
                        cbRangeDateIsDateTime
                    );

                    // Both ends start as "Variable"; each assignment fires its own handler to
                    // arrange that end's controls.
                    cbxRangeFromDateType.SelectedIndex = 0;
                    cbxRangeToDateType.SelectedIndex = 0;
                }
            });
        }

        /// <summary>
        /// Switches the AsOf input between a variable drop-down and a constant text box; the format
        /// hint is shown only in constant mode.
        /// </summary>
        private void cbxAsOfDateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                var selected = cbxAsOfDateType.SelectedItem?.ToString();
                if (string.IsNullOrEmpty(selected))
                    return;
                if (cbxAsOfDateType.SelectedItem.ToString().Equals(FormText.Variable, StringComparison.InvariantCultureIgnoreCase))
                {
                    HideControls(
                        txbAsOfDateConstant,
                        lblValidTimeStateQyeryTypeFormatDescription
                    );
                    ShowControls(
                        cbxAsOfDateVariables
                    );
                }

                if (cbxAsOfDateType.SelectedItem.ToString().Equals(FormText.Constant, StringComparison.InvariantCultureIgnoreCase))
                {
                    HideControls(
                        cbxAsOfDateVariables
                    );
                    ShowControls(
                        txbAsOfDateConstant,
                        lblValidTimeStateQyeryTypeFormatDescription
                    );
                }
            });
        }

        /// <summary>
        /// Switches the Range To input between variable and constant. The format hint is shared
        /// with Range From, so it is hidden only when the From constant box is also hidden. For
        /// example, with From set to Constant and To set to Variable, the hint stays visible.
        /// </summary>
        private void cbxRangeToDateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                var selected = cbxRangeToDateType.SelectedItem?.ToString();
                if (string.IsNullOrEmpty(selected))
                    return;
                if (cbxRangeToDateType.SelectedItem.ToString().Equals(FormText.Variable, StringComparison.InvariantCultureIgnoreCase))
                {
                    HideControls(
                        txbRangeToDateConstant
                    );
                    ShowControls(
                        cbxRangeToDateVariables
                    );

                    // Checks the other end before hiding the shared hint.
                    if (!txbRangeFromDateConstant.Visible)
                    {
                        HideControls(
                        lblValidTimeStateQyeryTypeFormatDescription
                    );
                    }
                }

                if (cbxRangeToDateType.SelectedItem.ToString().Equals(FormText.Constant, StringComparison.InvariantCultureIgnoreCase))
                {
                    HideControls(
                        cbxRangeToDateVariables
                    );
                    ShowControls(
                        txbRangeToDateConstant,
                        lblValidTimeStateQyeryTypeFormatDescription
                    );
                }
            });
        }

        /// <summary>
        /// Mirror of the Range To handler for the From end, with the same rule for the shared
        /// format hint.
        /// </summary>
        private void cbxRangeFromDateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LogErrorWrapper(() =>
            {
                var selected = cbxRangeFromDateType.SelectedItem?.ToString();
                if (string.IsNullOrEmpty(selected))
                    return;
                if (cbxRangeFromDateType.SelectedItem.ToString().Equals(FormText.Variable, StringComparison.InvariantCultureIgnoreCase))
                {
                    HideControls(
                        txbRangeFromDateConstant
                    );
                    ShowControls(
                        cbxRangeFromDateVariables
                    );

                    // Keeps the hint while the To end still takes a constant.
                    if (!txbRangeToDateConstant.Visible)
                    {
                        HideControls(
                        lblValidTimeStateQyeryTypeFormatDescription
                    );
                    }
                }

                if (cbxRangeFromDateType.SelectedItem.ToString().Equals(FormText.Constant, StringComparison.InvariantCultureIgnoreCase))
                {
                    HideControls(
                        cbxRangeFromDateVariables
                    );
                    ShowControls(
                        txbRangeFromDateConstant,
                        lblValidTimeStateQyeryTypeFormatDescription
                    );
                }
            });
        }

        #endregion

        #region form serialization/deserialization

        /// <summary>
        /// Adds a blank row and binds its cells one by one: column names from _columnList, six
        /// operators, and variable names. Each row gets its own list instances. The returned index
        /// lets DeserializeFilterConditions fill the new row.
        /// </summary>
        private int AddNewFilterByVariablesRow()
        {
            int newRowIndex = dgvCriteriaVariables.Rows.Add();

            (dgvCriteriaVariables.Rows[newRowIndex].Cells[0] as DataGridViewComboBoxCell).DataSource = _columnList.Select(c => c.Name).ToList();

            var OperatorCell = dgvCriteriaVariables.Rows[newRowIndex].Cells[1] as DataGridViewComboBoxCell;
            // A restored or chosen operator must equal one of these strings to be shown in the
            // cell.
            List<string> listOperators = new List<string>() { "=", "<>", ">", "<", "<=", ">=" };
            OperatorCell.DataSource = listOperators;

            (dgvCriteriaVariables.Rows[newRowIndex].Cells[2] as DataGridViewComboBoxCell).DataSource = GetVariableQualifiedNames();

            return newRowIndex;
        }

        /// <summary>
        /// Builds a fresh list on every call, in collection order, with every variable's qualified
        /// name and no filter on type.
        /// </summary>
        private List<string> GetVariableQualifiedNames()
        {
            var variableQualifiedNames = new List<string>();
            foreach (Variable variable in _variables)
                variableQualifiedNames.Add(variable.QualifiedName);
            return variableQualifiedNames;
        }

        /// <summary>
        /// The constant row's value cell is a text box, so only the first two cells get lists.
        /// </summary>
        private int AddNewFilterByConstantRow()
        {
            int newRowIndex = grdCriteriaConstants.Rows.Add();

            (grdCriteriaConstants.Rows[newRowIndex].Cells[0] as DataGridViewComboBoxCell).DataSource = _columnList.Select(c => c.Name).ToList();

            var OperatorCell = grdCriteriaConstants.Rows[newRowIndex].Cells[1] as DataGridViewComboBoxCell;
            List<string> listOperators = new List<string>() { "=", "<>", ">", "<", "<=", ">=" };
            OperatorCell.DataSource = listOperators;

            return newRowIndex;
        }

        /// <summary>
        /// Order matters: the table is set first because selecting it reloads the column tree and
        /// _columnList. Columns come next because they need the tree nodes, filters after that
        /// because new rows read _columnList, and the valid time state last. The first error stops
        /// the sequence, and the cursor is reset on every exit.
        /// </summary>
        private ErrorObject DeserializeForm(D365Query query)
        {
            Cursor = Cursors.WaitCursor;

            ErrorObject errorObject = DeserializeTableName(query);

            if (errorObject.IsError)
            {
                Cursor = Cursors.Default;
                return errorObject; // exit if their is an error, no need to continue.
            }

            errorObject = DeserializeColumnNames(query);
            if (errorObject.IsError)
            {
                Cursor = Cursors.Default;
                return errorObject; // exit if their is an error, no need to continue.
            }

            errorObject = DeserializeFilterConditions(query);
            if (errorObject.IsError)
            {
                Cursor = Cursors.Default;
                return errorObject; // exit if their is an error, no need to continue.
            }

            errorObject = DeserializeValidTimeState(query);
            if (errorObject.IsError)
            {
                Cursor = Cursors.Default;
                return errorObject; // exit if their is an error, no need to continue.
            }

            Cursor = Cursors.Default;
            return errorObject;
        }

        /// <summary>
        /// Each saved condition becomes a row in the variables grid or the constants grid depending
        /// on its flag. Values are matched against the row's own list without regard to case, and
        /// the list's spelling is stored. For example, a saved "custaccount" becomes "CustAccount"
        /// if the list holds that name, and an unmatched value leaves the cell empty.
        /// </summary>
        private ErrorObject DeserializeFilterConditions(D365Query query)
        {
            var errorObject = new ErrorObject();

            // Queries saved without conditions restore nothing and report no error.
            if (query.WhereConditions == null)
                return errorObject;

            try
            {
                foreach (FilterCondition queryWhereCondition in query.WhereConditions)
                {
                    if (queryWhereCondition.isVariableCondition)
                    {
                        var rowIndex = AddNewFilterByVariablesRow();

                        //column name
                        var cbx0 = ((DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[rowIndex].Cells[0]);
                        var v0 = (cbx0.DataSource as List<string>)?.FirstOrDefault(v => v?.Equals(queryWhereCondition.ColumnName, StringComparison.InvariantCultureIgnoreCase) ?? false);
                        if (v0 != null)
                            cbx0.Value = v0;

                        //operator name
                        var cbx1 = ((DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[rowIndex].Cells[1]);
                        var v1 = (cbx1.DataSource as List<string>)?.FirstOrDefault(v => v?.Equals(queryWhereCondition.Operator, StringComparison.InvariantCultureIgnoreCase) ?? false);
                        if (v1 != null)
                            cbx1.Value = v1;

                        //variable name
                        var cbx2 = ((DataGridViewComboBoxCell)dgvCriteriaVariables.Rows[rowIndex].Cells[2]);
                        var v2 = (cbx2.DataSource as List<string>)?.FirstOrDefault(v => v?.Equals(queryWhereCondition.VariableQualifiedName, StringComparison.InvariantCultureIgnoreCase) ?? false);
                        if (v2 != null)
                            cbx2.Value = v2;
                    }
                    else
                    {
                        //by constants
                        var rowIndex = AddNewFilterByConstantRow();

                        //column name
                        var cbx0 = ((DataGridViewComboBoxCell)grdCriteriaConstants.Rows[rowIndex].Cells[0]);
                        var v0 = (cbx0.DataSource as List<string>)?.FirstOrDefault(v => v?.Equals(queryWhereCondition.ColumnName, StringComparison.InvariantCultureIgnoreCase) ?? false);
                        if (v0 != null)
                            cbx0.Value = v0;

                        //operator name
                        var cbx1 = ((DataGridViewComboBoxCell)grdCriteriaConstants.Rows[rowIndex].Cells[1]);
                        var v1 = (cbx1.DataSource as List<string>)?.FirstOrDefault(v => v?.Equals(queryWhereCondition.Operator, StringComparison.InvariantCultureIgnoreCase) ?? false);
                        if (v1 != null)
                            cbx1.Value = v1;

                        //value
                        var tbx2 = ((DataGridViewTextBoxCell)grdCriteriaConstants.Rows[rowIndex].Cells[2]);
                        // Constant values are copied exactly as saved, with no lookup.
                        tbx2.Value = queryWhereCondition.ColumnValue;
                    }                    
                }               
            }
            catch (Exception)
            {
                // Rows added before the exception stay in the grids.
                errorObject.SetError("Can't deserialize filter conditions.");
            }

            return errorObject;
        }

        

        /// <summary>
        /// Checks each tree node whose text equals a saved column name, ignoring case. Saved
        /// columns missing from the current table are skipped without an error. The tree must
        /// already hold the table's columns.
        /// </summary>
        private ErrorObject DeserializeColumnNames(D365Query query)
        {
            var errorObject = new ErrorObject();

            if (query.Columns == null)
                return errorObject;

            try
            {
                foreach (TableColumn queryColumn in query.Columns)
                {
                    //find matching node and set checked
                    var matchingNode = trvColumns.Nodes.OfType<TreeNode>().FirstOrDefault(n => n.Text.Equals(queryColumn.Name, StringComparison.InvariantCultureIgnoreCase));

                    if (matchingNode != null)
                        matchingNode.Checked = true;
                }
            }
            catch (Exception)
            {
                errorObject.SetError("Can't deserialize columns.");
            }

            return errorObject;
        }

        private ErrorObject DeserializeTableName(D365Query query)
        {
            var errorObject = new ErrorObject();
            try
            {
                // Selection goes through ValueMember "Name", so this only works once the table
                // list is bound; a null query passes null.
                cbxTables.SelectedValue = query?.TableName;
            }
            catch (Exception)
            {
                errorObject.SetError("Table not found.");
            }

            return errorObject;
        }

        /// <summary>
        /// Setting the query type fires its handler, which shows that type's controls and resets
        /// the date types to "Variable". The assignments that follow then override those defaults,
        /// so they must come after the query type is set.
        /// </summary>
        private ErrorObject DeserializeValidTimeState(D365Query query)
        {
            var errorObject = new ErrorObject();

            // Without saved options the "current" default chosen in the constructor remains.
            if (query.ValidTimeState == null)
                return errorObject;

            try
            {
                var validTimeState = query.ValidTimeState;
                // SelectedItem picks the item that equals the saved string.
                cbxValidTimeStateQueryType.SelectedItem = validTimeState.QueryType;

                if (validTimeState.QueryType.Equals(FormText.asOf, StringComparison.InvariantCultureIgnoreCase))
                {
                    cbxAsOfDateType.SelectedItem = validTimeState.AsOfIsVariable ? FormText.Variable : FormText.Constant;

                    if (validTimeState.AsOfIsVariable)
                    {
                        // The variable drop-downs are bound lists, so the saved name is selected
                        // only if it is still among the package variables.
                        cbxAsOfDateVariables.SelectedItem = validTimeState.AsOfVariableQualifiedName;
                    }
                    else
                    {
                        txbAsOfDateConstant.Text = validTimeState.AsOfDate;
                    }

                    cbAsOfDateIsDateTime.Checked = validTimeState.AsOfIsDateTime;
                }

                if (validTimeState.QueryType.Equals(FormText.range, StringComparison.InvariantCultureIgnoreCase))
                {
                    cbxRangeFromDateType.SelectedItem = validTimeState.RangeFromIsVariable ? FormText.Variable : FormText.Constant;

                    if (validTimeState.RangeFromIsVariable)
                    {
                        cbxRangeFromDateVariables.SelectedItem = validTimeState.RangeFromVariableQualifiedName;
                    }
                    else
                    {
                        txbRangeFromDateConstant.Text = validTimeState.RangeFromDate;
                    }

                    cbxRangeToDateType.SelectedItem = validTimeState.RangeToIsVariable ? FormText.Variable : FormText.Constant;

                    if (validTimeState.RangeToIsVariable)
                    {
                        cbxRangeToDateVariables.SelectedItem = validTimeState.RangeToVariableQualifiedName;
                    }
                    else
                    {
                        txbRangeToDateConstant.Text = validTimeState.RangeToDate;
                    }

                    cbRangeDateIsDateTime.Checked = validTimeState.RangeIsDateTime;
                }
            }
            catch (Exception)
            {
                errorObject.SetError("Can't deserialize valid time state");
            }

            return errorObject;
        }

        /// <summary>
        /// Hides first and then selects index 0, whose handler shows the current description; the
        /// reverse order would hide it again.
        /// </summary>
        private void InitializeValidQueryTypeControls()
        {
            HideValidQueryTypeControls();
            InitializeValidQueryTypeControlValues();
        }

        private void InitializeValidQueryTypeControlValues()
        {
            cbxValidTimeStateQueryType.SelectedIndex = 0;
            InitializeValidQueryTypeControlVariables();
        }

        /// <summary>
        /// Each combo gets its own list; on one form, combos bound to the same list instance share
        /// a position and would change together.
        /// </summary>
        private void InitializeValidQueryTypeControlVariables()
        {
            cbxAsOfDateVariables.DataSource = GetVariableQualifiedNames();
            cbxRangeFromDateVariables.DataSource = GetVariableQualifiedNames();
            cbxRangeToDateVariables.DataSource = GetVariableQualifiedNames();
        }

        /// <summary>
        /// Covers every option control, including the format hint shared by all date inputs.
        /// </summary>
        private void HideValidQueryTypeControls()
        {
            HideControls(
                        lblValidTimeStateQyeryTypeCurrentDescription,
                        lblValidTimeStateQyeryTypeAsOfDescription,
                        lblValidTimeStateQyeryTypeRangeDescription,
                        lblValidTimeStateQyeryTypeAsOfDate,
                        cbxAsOfDateType,
                        cbxAsOfDateVariables,
                        txbAsOfDateConstant,
                        cbAsOfDateIsDateTime,
                        lblValidTimeStateQyeryTypeRangeDateFrom,
                        cbxRangeFromDateType,
                        cbxRangeFromDateVariables,
                        txbRangeFromDateConstant,
                        lblValidTimeStateQyeryTypeRangeDateTo,
                        cbxRangeToDateType,
                        cbxRangeToDateVariables,
                        txbRangeToDateConstant,
                        cbRangeDateIsDateTime,
                        lblValidTimeStateQyeryTypeFormatDescription
                        );
        }

        /// <summary>
        /// Builds a snapshot of the dialog as a D365Query; ValidateForm and the OK handler each
        /// build their own.
        /// </summary>
        private D365Query SerializeForm()
        {
            var d365Query = new D365Query { TableName = GetSelectedTableName(), Columns = GetSelectedColumns(), WhereConditions = GetFilterConditions(), ValidTimeState = GetValidTimeState() };
            return d365Query;
        }

        private string GetSelectedTableName()
        {
            return (cbxTables.SelectedItem as AxTableInfo)?.Name;
        }

        /// <summary>
        /// Constant conditions are listed before variable ones.
        /// </summary>
        private List<FilterCondition> GetFilterConditions()
        {
            var list = new List<FilterCondition>();
            list.AddRange(GetFilterConditions(grdCriteriaConstants, false));
            list.AddRange(GetFilterConditions(dgvCriteriaVariables, true));
            return list;
        }

        /// <summary>
        /// Every row becomes a condition, including incomplete ones, whose empty cells give null.
        /// The third cell is a combo box in the variables grid and a text box in the constants
        /// grid, so isVariableValues must match the grid passed or the cast throws.
        /// </summary>
        private List<FilterCondition> GetFilterConditions(DataGridView dataGridView, bool isVariableValues)
        {
            var filterConditions = new List<FilterCondition>();
            if (dataGridView.RowCount > 0)
            {
                for (int row = 0; row < dataGridView.RowCount; row++)
                {
                    FilterCondition queryWhereCondition = new FilterCondition(isVariableValues);

                    //Column name
                    DataGridViewComboBoxCell cell1 = (DataGridViewComboBoxCell)dataGridView.Rows[row].Cells[0];
                    //Operator
                    DataGridViewComboBoxCell cell2 = (DataGridViewComboBoxCell)dataGridView.Rows[row].Cells[1];

                    if (isVariableValues)
                    {
                        //Variable name
                        DataGridViewComboBoxCell cell3 = (DataGridViewComboBoxCell)dataGridView.Rows[row].Cells[2];
                        queryWhereCondition.VariableQualifiedName = cell3.Value?.ToString();
                    }
                    else
                    {
                        //Value
                        DataGridViewTextBoxCell cell3 = (DataGridViewTextBoxCell)dataGridView.Rows[row].Cells[2];
                        queryWhereCondition.ColumnValue = cell3.Value?.ToString();
                    }

                    queryWhereCondition.ColumnName = cell1.Value?.ToString();
                    queryWhereCondition.Operator = cell2.Value?.ToString();
                    filterConditions.Add(queryWhereCondition);
                }
            }

            return filterConditions;
        }

        /// <summary>
        /// Walks the top-level nodes only, which is the whole flat tree built by ReadAttributes,
        /// and copies name, type and length from each checked node's Tag into new TableColumn
        /// objects.
        /// </summary>
        private List<TableColumn> GetSelectedColumns()
        {
            var selectedColumns = new List<TableColumn>();

            foreach (TreeNode node in trvColumns.Nodes)
            {
                if (node.Checked)
                {
                    TableColumn c = (TableColumn)node.Tag;
                    TableColumn controlSelectedColumns = new TableColumn(c.Name, c.Type, c.StringLength);
                    selectedColumns.Add(controlSelectedColumns);
                }
            }

            return selectedColumns;
        }

        /// <summary>
        /// Fills only the fields of the chosen query type and leaves the others at their defaults,
        /// so the boolean flags of unused types stay false. A query type must be selected, because
        /// SelectedItem.ToString would throw on null.
        /// </summary>
        private ValidTimeState GetValidTimeState()
        {
            var validTimeState = new ValidTimeState();
            validTimeState.QueryType = cbxValidTimeStateQueryType.SelectedItem.ToString();

            if (validTimeState.QueryType.Equals(FormText.asOf, StringComparison.InvariantCultureIgnoreCase))
            {
                validTimeState.AsOfIsVariable = cbxAsOfDateType.SelectedItem.ToString().Equals(FormText.Variable, StringComparison.InvariantCultureIgnoreCase);

                // Either the variable name or the typed date is stored, never both.
                if (validTimeState.AsOfIsVariable)
                    validTimeState.AsOfVariableQualifiedName = cbxAsOfDateVariables.SelectedItem?.ToString();
                else
                    validTimeState.AsOfDate = txbAsOfDateConstant.Text;

                validTimeState.AsOfIsDateTime = cbAsOfDateIsDateTime.Checked;
            }

            if (validTimeState.QueryType.Equals(FormText.range, StringComparison.InvariantCultureIgnoreCase))
            {
                validTimeState.RangeFromIsVariable = cbxRangeFromDateType.SelectedItem.ToString().Equals(FormText.Variable, StringComparison.InvariantCultureIgnoreCase);

                if (validTimeState.RangeFromIsVariable)
                    validTimeState.RangeFromVariableQualifiedName = cbxRangeFromDateVariables.SelectedItem?.ToString();
                else
                    validTimeState.RangeFromDate = txbRangeFromDateConstant.Text;

                validTimeState.RangeToIsVariable = cbxRangeToDateType.SelectedItem.ToString().Equals(FormText.Variable, StringComparison.InvariantCultureIgnoreCase);

                if (validTimeState.RangeToIsVariable)
                    validTimeState.RangeToVariableQualifiedName = cbxRangeToDateVariables.SelectedItem?.ToString();
                else
                    validTimeState.RangeToDate = txbRangeToDateConstant.Text;

                // One Is DateTime check box governs both range ends.
                validTimeState.RangeIsDateTime = cbRangeDateIsDateTime.Checked;
            }

            return validTimeState;
        }

        /// <summary>
        /// Re-reads the selected manager and acquires its connection on every call. With no manager
        /// selected it throws, and the cast assumes the manager returns a D365DataProvider.
        /// </summary>
        private D365DataProvider EnsureDataProvider()
        {
            _manager = cbxConnectionManagers.SelectedItem as ConnectionManager;

            if (_manager == null)
            {
                throw new Exception("Connection manager is not selected! Please, select a connection manager from a list.");
            }

            _dataProvider = (D365DataProvider)_manager.AcquireConnection(null);
            return _dataProvider;

        }

        /// <summary>
        /// Returns a non-error result on success. An empty table array reports "No Tables found."
        /// and leaves the previously bound list in place. The cursor is reset after the try/catch,
        /// so every path restores it.
        /// </summary>
        public ErrorObject ReadEntities()
        {
            Cursor = Cursors.WaitCursor;
            ErrorObject errObject = new ErrorObject();
            errObject.SetError(false, null);

            try
            {
                EnsureDataProvider();
                var entityNameList = _dataProvider.GetAllTables();
                if (entityNameList.Length > 0)
                {
                    cbxTables.DataSource = entityNameList;
                }
                else
                {
                    errObject.SetError(true, "No Tables found.");
                }
            }
            catch (Exception ex)
            {
                errObject.SetError(true, "Error reading list of Tables. The following error was returned:\r\n\r\n" + ex.Message);
            }

            Cursor = Cursors.Default;
            return errObject;
        }

        /// <summary>
        /// A failure inside GetTableColumns leaves both _columnList and the tree as they were,
        /// because the assignment and the Clear never run. An empty list clears the tree and
        /// reports an error. A null list throws at Count after the Clear and is reported through
        /// the catch.
        /// </summary>
        private ErrorObject ReadAttributes(object tableName)
        {
            Cursor = Cursors.WaitCursor;
            ErrorObject errObject = new ErrorObject();

            try
            {
                EnsureDataProvider();
                _columnList = _dataProvider.GetTableColumns(tableName?.ToString());

                trvColumns.Nodes.Clear();

                if (_columnList.Count > 0)
                {
                    foreach (TableColumn column in _columnList)
                    {
                        TreeNode node = new TreeNode();
                        node.Text = column.Name;
                        node.Tag = column;
                        trvColumns.Nodes.Add(node);
                    }
                }
                else
                {
                    errObject.SetError(true, "No columns found for the selected Table.");
                }
            }
            catch (Exception ex)
            {
                errObject.SetError(true, "Error reading list of Columns. The following error was returned:\r\n\r\n" + ex.Message);
            }

            Cursor = Cursors.Default;
            return errObject;
        }

        /// <summary>
        /// EnsureDataProvider runs outside the try, so a missing manager escapes to the caller's
        /// wrapper instead of becoming an ErrorObject. Columns and conditions are read from the
        /// controls at call time. Exceptions inside the switch are returned as a "fetching data"
        /// error.
        /// </summary>
        private ErrorObject RunQuery(SQLQueryType queryType)
        {
            Cursor = Cursors.WaitCursor;
            ErrorObject errObject = new ErrorObject();
            errObject.SetError(false, null);

            D365DataProvider dataProvider = EnsureDataProvider();

            _selectedColumns = GetSelectedColumns();
            var whereFilterConditions = GetFilterConditions();

            if (!errObject.IsError)
            {
                try
                {
                    switch (queryType)
                    {
                        case SQLQueryType.Preview:
                            RunPreviewQuery(dataProvider, _selectedColumns, whereFilterConditions);
                            break;
                        case SQLQueryType.Validate:
                            RunValidateQuery(dataProvider, _selectedColumns, whereFilterConditions);
                            break;
                        case SQLQueryType.Reinitialize:
                            // Rebuilds output 0 from the full column list and the checked columns,
                            // without any query being sent.
                            D365FODataReader.CreateColumnsFromDataTable(_metaData.OutputCollection[0], _columnList, _selectedColumns);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    errObject.SetError(true, "Error fetching data. The following error occured:\r\n\r\n" + ex.Message);
                }
            }

            Cursor = Cursors.Default;
            return errObject;
        }

        private void RunValidateQuery(D365DataProvider dataProvider, List<TableColumn> attributesNameList, List<FilterCondition> filters)
        {
            // Substitutes current variable values into variable conditions before the call.
            FillInVariableValues(filters);
            var validTimeState = GetValidTimeState();
            // The same call the preview makes, with 1 in place of 100; the result is not kept.
            var dataTable = dataProvider.GetData(GetSelectedTableName(), attributesNameList, 1, 0, filters, validTimeState);
        }

        /// <summary>
        /// Variable-based filter values and date variables are resolved with the variables'
        /// design-time values. Up to 100 rows are then fetched, which is the limit named on the
        /// preview label.
        /// </summary>
        private void RunPreviewQuery(D365DataProvider dataProvider, List<TableColumn> attributesNameList, List<FilterCondition> filters)
        {
            FillInVariableValues(filters);
            var validTimeState = GetValidTimeState();
            FillInValidTimeStateVariableValues(validTimeState);
            var dataTable = dataProvider.GetData(GetSelectedTableName(), attributesNameList, 100, 0, filters, validTimeState);

            // Clearing first leaves only the new result's columns in the grid.
            dgvPreview.Columns.Clear();
            dgvPreview.DataSource = dataTable;
        }

        /// <summary>
        /// For each end whose flag is set, replaces the date text with the variable's value. If no
        /// variable matches, the date stays as built, which is null for variable mode.
        /// </summary>
        private void FillInValidTimeStateVariableValues(ValidTimeState validTimeState)
        {
            if(validTimeState == null)
            {
                return;
            }

            string variableValueString;
            if (validTimeState.AsOfIsVariable && TryReadVariableAsString(validTimeState.AsOfVariableQualifiedName, out variableValueString))
            {
                validTimeState.AsOfDate = variableValueString;
            }

            if (validTimeState.RangeFromIsVariable && TryReadVariableAsString(validTimeState.RangeFromVariableQualifiedName, out variableValueString))
            {
                validTimeState.RangeFromDate = variableValueString;
            }

            if (validTimeState.RangeToIsVariable && TryReadVariableAsString(validTimeState.RangeToVariableQualifiedName, out variableValueString))
            {
                validTimeState.RangeToDate = variableValueString;
            }
        }

        /// <summary>
        /// Sets ColumnValue on each variable condition by scanning all variables for an exact,
        /// case-sensitive qualified-name match. DateTime values use the invariant pattern
        /// "yyyy-MM-ddTHH:mm:ss" with a 24-hour clock, so 2 PM gives "14". Other values use
        /// ToString. Conditions with no match keep a null value. Only the freshly built condition
        /// objects change, not the grids.
        /// </summary>
        private void FillInVariableValues(List<FilterCondition> filters)
        {
            if (filters == null || !filters.Any())
            {
                return;
            }

            var variableFilters = filters.Where(f => f.isVariableCondition);
            foreach (var variableFilter in variableFilters)
            {
                foreach (Variable variable in _variables)
                {
                    if (variableFilter.VariableQualifiedName == variable.QualifiedName)
                    {
                        if (variable.Value is DateTime dateTime)
                        {
                            variableFilter.ColumnValue = dateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            variableFilter.ColumnValue = variable.Value?.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same substitution as the ValidTimeState overload, applied to the options of a whole
        /// query; a query without options is left alone.
        /// </summary>
        private void FillInValidTimeStateVariableValues(D365Query query)
        {
            if (query == null || query.ValidTimeState == null)
            {
                return;
            }

            var validTimeState = query.ValidTimeState;
            string variableValueString;


            if (validTimeState.AsOfIsVariable && TryReadVariableAsString(validTimeState.AsOfVariableQualifiedName, out variableValueString))
            {
                validTimeState.AsOfDate = variableValueString;
            }

            if (validTimeState.RangeFromIsVariable && TryReadVariableAsString(validTimeState.RangeFromVariableQualifiedName, out variableValueString))
            {
                validTimeState.RangeFromDate = variableValueString;
            }

            if (validTimeState.RangeToIsVariable && TryReadVariableAsString(validTimeState.RangeToVariableQualifiedName, out variableValueString))
            {
                validTimeState.RangeToDate = variableValueString;
            }
        }

        /// <summary>
        /// Returns true for the first exact qualified-name match even when its value is null,
        /// giving a null string. It returns false when nothing matches. DateTime values use the
        /// same invariant pattern as FillInVariableValues.
        /// </summary>
        private bool TryReadVariableAsString(string variableName, out string variableValueString)
        {
            variableValueString = null;

            foreach (Variable variable in _variables)
            {
                if (variableName == variable.QualifiedName)
                {
                    if (variable.Value is DateTime dt)
                    {
                        variableValueString = dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        variableValueString = variable.Value?.ToString();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Invalid input throws rather than returning an error, so callers must run inside
        /// LogErrorWrapper. Checks run in order: table, then at least one column, then the format
        /// of constant dates only. Variable-based dates are not checked here. When every check
        /// passes, a new ErrorObject is returned.
        /// </summary>
        private ErrorObject ValidateForm()
        {
            var d365Query = SerializeForm();
            if (String.IsNullOrEmpty(d365Query.TableName))
            {
                throw new Exception("A Table and at least one Column must be selected to save the Data Reader settings.");
            }
            else if (d365Query.Columns == null || !d365Query.Columns.Any())
            {
                throw new Exception("At least one Column must be selected.");
            }
            else
            {
                if (d365Query.ValidTimeState != null)
                {
                    var validTimeState = d365Query.ValidTimeState;

                    // "current" needs no inputs, so nothing is checked for it.
                    if (validTimeState.QueryType?.Equals(FormText.current, StringComparison.InvariantCultureIgnoreCase) ?? false)
                    {
                        //if queryType is equal to current - then no additional actions are required.
                        //On current - AsOf and Range properties are not relevant. All we need is current date which will be taken when query is constructed.
                    }
                    else if (validTimeState.QueryType?.Equals(FormText.asOf, StringComparison.InvariantCultureIgnoreCase) ?? false)
                    {
                        //if queryType is equal to asOf - validate datetime param. additional conditions will be added when query is constructed.

                        if (!validTimeState.AsOfIsVariable)
                        {
                            // Is DateTime decides which pattern applies; "2011-01-01" fails when
                            // the box is checked, and "2011-01-01T00:00:00" fails when it is not.
                            if (validTimeState.AsOfIsDateTime && !_dateTimeRegex.IsMatch(validTimeState.AsOfDate))
                                throw new Exception("OPTIONS: AsOf date value \"" + validTimeState.AsOfDate + "\" is in incorrect format. DateTime values are specified in yyyy-MM-ddThh:mm:ss format (i.e. 2011-01-01T00:00:00)");
                            else if (!validTimeState.AsOfIsDateTime && !_dateRegex.IsMatch(validTimeState.AsOfDate))
                                throw new Exception("OPTIONS: AsOf date value \"" + validTimeState.AsOfDate + "\" is in incorrect format. Date values are specified in yyyy-MM-dd format (i.e. 2011-01-01)");
                        }
                    }
                    else if (validTimeState.QueryType?.Equals(FormText.range, StringComparison.InvariantCultureIgnoreCase) ?? false)
                    {
                        //if queryType is equal to range - validate datetime params. additional conditions will be added when query is constructed.
                        if (!validTimeState.RangeFromIsVariable)
                        {
                            // Both range ends are checked against the same shared Is DateTime
                            // flag.
                            if (validTimeState.RangeIsDateTime && !_dateTimeRegex.IsMatch(validTimeState.RangeFromDate))
                                throw new Exception("OPTIONS: Range From date value \"" + validTimeState.RangeFromDate + "\" is in incorrect format. DateTime values are specified in yyyy-MM-ddThh:mm:ss format (i.e. 2011-01-01T00:00:00)");
                            else if (!validTimeState.RangeIsDateTime && !_dateRegex.IsMatch(validTimeState.RangeFromDate))
                                throw new Exception("OPTIONS: Range From date value \"" + validTimeState.RangeFromDate + "\" is in incorrect format. Date values are specified in yyyy-MM-dd format (i.e. 2011-01-01)");
                        }

                        if (!validTimeState.RangeToIsVariable)
                        {
                            if (validTimeState.RangeIsDateTime && !_dateTimeRegex.IsMatch(validTimeState.RangeToDate))
                                throw new Exception("OPTIONS: Range To date value \"" + validTimeState.RangeToDate + "\" is in incorrect format. DateTime values are specified in yyyy-MM-ddThh:mm:ss format (i.e. 2011-01-01T00:00:00)");
                            else if (!validTimeState.RangeIsDateTime && !_dateRegex.IsMatch(validTimeState.RangeToDate))
                                throw new Exception("OPTIONS: Range To date value \"" + validTimeState.RangeToDate + "\" is in incorrect format. Date values are specified in yyyy-MM-dd format (i.e. 2011-01-01)");
                        }
                    }
                }

                return new ErrorObject();
            }
        }

        private void CloseApp()
        {
            // Does nothing when no manager has been resolved yet.
            _manager?.ReleaseConnection(null);
        }

        #endregion

        #region error helper methods

        /// <summary>
        /// Shows the returned error text, or the message of any exception thrown by the function,
        /// so both reporting styles used in this form reach the user.
        /// </summary>
        private static void LogErrorWrapper(Func<ErrorObject> func)
        {
            try
            {
                var res = func.Invoke();

                if (res.IsError)
                {
                    MessageBox.Show(res.ErrorText);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// For work that reports only by throwing; CbxTables_SelectedIndexChanged throws on purpose
        /// to surface ReadAttributes errors here.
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

        private void HideControls(params Control[] controls)
        {
            SetControlVisibility(false, controls);
        }

        private void ShowControls(params Control[] controls)
        {
            SetControlVisibility(true, controls);
        }

        /// <summary>
        /// A null array is ignored, but a null entry in the array would throw.
        /// </summary>
        private void SetControlVisibility(bool isVisible, params Control[] controls)
        {
            if (controls == null)
                return;

            foreach (var control in controls)
                control.Visible = isVisible;
        }

        #endregion

        /// <summary>
        /// These strings must match the designer's combo items, and the handlers compare them
        /// without case. Because QueryType is taken from SelectedItem.ToString, the item text is
        /// what gets saved into the query.
        /// </summary>
        private class FormText
        {
            public const string current = "current";
            public const string asOf = "asOf";
            public const string range = "range";
            public const string Variable = "Variable";
            public const string Constant = "Constant";
        }

        /// <summary>
        /// Selects the RunQuery branch: Validate fetches one row, Preview fills the grid, and
        /// Reinitialize rebuilds the output columns.
        /// </summary>
        private enum SQLQueryType
        {
            Validate = 0,
            Preview = 1,
            Reinitialize = 2,
        }
    }
}
