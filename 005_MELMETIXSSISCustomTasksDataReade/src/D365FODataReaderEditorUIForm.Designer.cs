namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO
{
    internal partial class D365FODataReaderEditorUIForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(System.Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(D365FODataReaderEditorUIForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxExplanation = new System.Windows.Forms.TextBox();
            this.textBoxExplanationText = new System.Windows.Forms.TextBox();
            this.btnLoadEntities = new System.Windows.Forms.Button();
            this.labelConnectionManager2 = new System.Windows.Forms.Label();
            this.cbxConnectionManagers = new System.Windows.Forms.ComboBox();
            this.labelEntity = new System.Windows.Forms.Label();
            this.cbxTables = new System.Windows.Forms.ComboBox();
            this.trvColumns = new System.Windows.Forms.TreeView();
            this.labelAttributes = new System.Windows.Forms.Label();
            this.grdCriteriaConstants = new System.Windows.Forms.DataGridView();
            this.clmAttribute = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clmOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clmValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelCriteria = new System.Windows.Forms.Label();
            this.LabelPreview = new System.Windows.Forms.Label();
            this.dgvPreview = new System.Windows.Forms.DataGridView();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.buttonRemoveCriteriaConstants = new System.Windows.Forms.Button();
            this.buttonAddCriteriaConstants = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.buttonRemoveCriteriaVariables = new System.Windows.Forms.Button();
            this.buttonAddCriteriaVariables = new System.Windows.Forms.Button();
            this.dgvCriteriaVariables = new System.Windows.Forms.DataGridView();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Variable = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.lblValidTimeStateQyeryTypeFormatDescription = new System.Windows.Forms.Label();
            this.lblValidTimeStateQyeryTypeAsOfDate = new System.Windows.Forms.Label();
            this.lblValidTimeStateQyeryTypeRangeDescription = new System.Windows.Forms.Label();
            this.cbxRangeToDateVariables = new System.Windows.Forms.ComboBox();
            this.cbRangeDateIsDateTime = new System.Windows.Forms.CheckBox();
            this.txbRangeToDateConstant = new System.Windows.Forms.TextBox();
            this.cbxRangeToDateType = new System.Windows.Forms.ComboBox();
            this.lblValidTimeStateQyeryTypeRangeDateTo = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxValidTimeStateQueryType = new System.Windows.Forms.ComboBox();
            this.lblValidTimeStateQyeryTypeRangeDateFrom = new System.Windows.Forms.Label();
            this.cbxAsOfDateType = new System.Windows.Forms.ComboBox();
            this.cbxRangeFromDateType = new System.Windows.Forms.ComboBox();
            this.cbxRangeFromDateVariables = new System.Windows.Forms.ComboBox();
            this.cbxAsOfDateVariables = new System.Windows.Forms.ComboBox();
            this.lblValidTimeStateQyeryTypeCurrentDescription = new System.Windows.Forms.Label();
            this.lblValidTimeStateQyeryTypeAsOfDescription = new System.Windows.Forms.Label();
            this.txbAsOfDateConstant = new System.Windows.Forms.TextBox();
            this.txbRangeFromDateConstant = new System.Windows.Forms.TextBox();
            this.cbAsOfDateIsDateTime = new System.Windows.Forms.CheckBox();
            this.lblIsValidTimeStateTableNotification = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCriteriaConstants)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCriteriaVariables)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = global::MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties.Resources.SSIS64;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // textBoxExplanation
            // 
            this.textBoxExplanation.BackColor = System.Drawing.Color.White;
            this.textBoxExplanation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanation.Location = new System.Drawing.Point(82, 12);
            this.textBoxExplanation.Multiline = true;
            this.textBoxExplanation.Name = "textBoxExplanation";
            this.textBoxExplanation.ReadOnly = true;
            this.textBoxExplanation.Size = new System.Drawing.Size(518, 20);
            this.textBoxExplanation.TabIndex = 16;
            this.textBoxExplanation.TabStop = false;
            this.textBoxExplanation.Text = "Configure the properties used by a data flow to obtain data from MS Dynamics 365 F" +
    "O.\r\n";
            // 
            // textBoxExplanationText
            // 
            this.textBoxExplanationText.BackColor = System.Drawing.Color.White;
            this.textBoxExplanationText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanationText.Location = new System.Drawing.Point(82, 38);
            this.textBoxExplanationText.Multiline = true;
            this.textBoxExplanationText.Name = "textBoxExplanationText";
            this.textBoxExplanationText.ReadOnly = true;
            this.textBoxExplanationText.Size = new System.Drawing.Size(518, 51);
            this.textBoxExplanationText.TabIndex = 17;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = "Select a MELMETIX for Dynamics 365 FO connection manager, click Load Tables and spe" +
    "cify the Table and Columns to extract.\r\n";
            // 
            // btnLoadEntities
            // 
            this.btnLoadEntities.Location = new System.Drawing.Point(531, 101);
            this.btnLoadEntities.Name = "btnLoadEntities";
            this.btnLoadEntities.Size = new System.Drawing.Size(117, 23);
            this.btnLoadEntities.TabIndex = 29;
            this.btnLoadEntities.Text = "Load Tables";
            this.btnLoadEntities.UseVisualStyleBackColor = true;
            this.btnLoadEntities.Click += new System.EventHandler(this.btnLoadEntities_Click);
            // 
            // labelConnectionManager2
            // 
            this.labelConnectionManager2.AutoSize = true;
            this.labelConnectionManager2.Location = new System.Drawing.Point(10, 83);
            this.labelConnectionManager2.Margin = new System.Windows.Forms.Padding(3);
            this.labelConnectionManager2.Name = "labelConnectionManager2";
            this.labelConnectionManager2.Size = new System.Drawing.Size(193, 13);
            this.labelConnectionManager2.TabIndex = 28;
            this.labelConnectionManager2.Text = "Dynamics 365 FO Connection Manager";
            // 
            // cbxConnectionManagers
            // 
            this.cbxConnectionManagers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxConnectionManagers.FormattingEnabled = true;
            this.cbxConnectionManagers.Location = new System.Drawing.Point(13, 102);
            this.cbxConnectionManagers.Name = "cbxConnectionManagers";
            this.cbxConnectionManagers.Size = new System.Drawing.Size(501, 21);
            this.cbxConnectionManagers.TabIndex = 27;
            // 
            // labelEntity
            // 
            this.labelEntity.AutoSize = true;
            this.labelEntity.Location = new System.Drawing.Point(11, 136);
            this.labelEntity.Margin = new System.Windows.Forms.Padding(3);
            this.labelEntity.Name = "labelEntity";
            this.labelEntity.Size = new System.Drawing.Size(34, 13);
            this.labelEntity.TabIndex = 31;
            this.labelEntity.Text = "Table";
            // 
            // cbxTables
            // 
            this.cbxTables.DisplayMember = "Name";
            this.cbxTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTables.FormattingEnabled = true;
            this.cbxTables.Location = new System.Drawing.Point(14, 155);
            this.cbxTables.Name = "cbxTables";
            this.cbxTables.Size = new System.Drawing.Size(634, 21);
            this.cbxTables.TabIndex = 30;
            this.cbxTables.ValueMember = "Name";
            this.cbxTables.SelectedIndexChanged += new System.EventHandler(this.cbxTables_SelectedIndexChanged);
            // 
            // trvColumns
            // 
            this.trvColumns.BackColor = System.Drawing.Color.White;
            this.trvColumns.CheckBoxes = true;
            this.trvColumns.Location = new System.Drawing.Point(3, 23);
            this.trvColumns.Name = "trvColumns";
            this.trvColumns.ShowLines = false;
            this.trvColumns.ShowPlusMinus = false;
            this.trvColumns.ShowRootLines = false;
            this.trvColumns.Size = new System.Drawing.Size(332, 145);
            this.trvColumns.TabIndex = 35;
            // 
            // labelAttributes
            // 
            this.labelAttributes.AutoSize = true;
            this.labelAttributes.Location = new System.Drawing.Point(1, 4);
            this.labelAttributes.Margin = new System.Windows.Forms.Padding(3);
            this.labelAttributes.Name = "labelAttributes";
            this.labelAttributes.Size = new System.Drawing.Size(47, 13);
            this.labelAttributes.TabIndex = 34;
            this.labelAttributes.Text = "Columns";
            // 
            // grdCriteriaConstants
            // 
            this.grdCriteriaConstants.AllowUserToAddRows = false;
            this.grdCriteriaConstants.AllowUserToDeleteRows = false;
            this.grdCriteriaConstants.AllowUserToResizeColumns = false;
            this.grdCriteriaConstants.AllowUserToResizeRows = false;
            this.grdCriteriaConstants.BackgroundColor = System.Drawing.Color.White;
            this.grdCriteriaConstants.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grdCriteriaConstants.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.grdCriteriaConstants.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.grdCriteriaConstants.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmAttribute,
            this.clmOperator,
            this.clmValue});
            this.grdCriteriaConstants.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdCriteriaConstants.Location = new System.Drawing.Point(0, 0);
            this.grdCriteriaConstants.Name = "grdCriteriaConstants";
            this.grdCriteriaConstants.RowHeadersVisible = false;
            this.grdCriteriaConstants.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdCriteriaConstants.Size = new System.Drawing.Size(292, 123);
            this.grdCriteriaConstants.TabIndex = 33;
            this.grdCriteriaConstants.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdCriteria_CurrentCellDirtyStateChanged);
            // 
            // clmAttribute
            // 
            this.clmAttribute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.clmAttribute.HeaderText = "Attribute";
            this.clmAttribute.Name = "clmAttribute";
            this.clmAttribute.Width = 103;
            // 
            // clmOperator
            // 
            this.clmOperator.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.clmOperator.HeaderText = "Operator";
            this.clmOperator.Name = "clmOperator";
            this.clmOperator.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmOperator.Width = 55;
            // 
            // clmValue
            // 
            this.clmValue.HeaderText = "Value";
            this.clmValue.Name = "clmValue";
            this.clmValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clmValue.Width = 130;
            // 
            // labelCriteria
            // 
            this.labelCriteria.AutoSize = true;
            this.labelCriteria.Location = new System.Drawing.Point(339, 4);
            this.labelCriteria.Margin = new System.Windows.Forms.Padding(3);
            this.labelCriteria.Name = "labelCriteria";
            this.labelCriteria.Size = new System.Drawing.Size(58, 13);
            this.labelCriteria.TabIndex = 32;
            this.labelCriteria.Text = "Criteria List";
            // 
            // LabelPreview
            // 
            this.LabelPreview.AutoSize = true;
            this.LabelPreview.Location = new System.Drawing.Point(13, 424);
            this.LabelPreview.Margin = new System.Windows.Forms.Padding(3);
            this.LabelPreview.Name = "LabelPreview";
            this.LabelPreview.Size = new System.Drawing.Size(223, 13);
            this.LabelPreview.TabIndex = 41;
            this.LabelPreview.Text = "Preview query results (up to the first 100 rows)";
            // 
            // dgvPreview
            // 
            this.dgvPreview.AllowUserToAddRows = false;
            this.dgvPreview.AllowUserToDeleteRows = false;
            this.dgvPreview.Location = new System.Drawing.Point(13, 443);
            this.dgvPreview.MultiSelect = false;
            this.dgvPreview.Name = "dgvPreview";
            this.dgvPreview.ReadOnly = true;
            this.dgvPreview.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgvPreview.ShowCellToolTips = false;
            this.dgvPreview.ShowEditingIcon = false;
            this.dgvPreview.Size = new System.Drawing.Size(635, 122);
            this.dgvPreview.TabIndex = 40;
            // 
            // btnPreview
            // 
            this.btnPreview.CausesValidation = false;
            this.btnPreview.Location = new System.Drawing.Point(13, 388);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(95, 30);
            this.btnPreview.TabIndex = 39;
            this.btnPreview.Text = "Preview...";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(452, 571);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 30);
            this.btnCancel.TabIndex = 38;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(351, 571);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(95, 30);
            this.btnOk.TabIndex = 37;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Enabled = false;
            this.btnHelp.Location = new System.Drawing.Point(553, 571);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(95, 30);
            this.btnHelp.TabIndex = 36;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // buttonRemoveCriteriaConstants
            // 
            this.buttonRemoveCriteriaConstants.Image = global::MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties.Resources.Minus;
            this.buttonRemoveCriteriaConstants.Location = new System.Drawing.Point(256, 6);
            this.buttonRemoveCriteriaConstants.Name = "buttonRemoveCriteriaConstants";
            this.buttonRemoveCriteriaConstants.Size = new System.Drawing.Size(14, 14);
            this.buttonRemoveCriteriaConstants.TabIndex = 43;
            this.buttonRemoveCriteriaConstants.UseVisualStyleBackColor = true;
            this.buttonRemoveCriteriaConstants.Click += new System.EventHandler(this.buttonRemoveCriteria_Click);
            // 
            // buttonAddCriteriaConstants
            // 
            this.buttonAddCriteriaConstants.Image = global::MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties.Resources.plus;
            this.buttonAddCriteriaConstants.Location = new System.Drawing.Point(272, 6);
            this.buttonAddCriteriaConstants.Name = "buttonAddCriteriaConstants";
            this.buttonAddCriteriaConstants.Size = new System.Drawing.Size(14, 14);
            this.buttonAddCriteriaConstants.TabIndex = 42;
            this.buttonAddCriteriaConstants.UseVisualStyleBackColor = true;
            this.buttonAddCriteriaConstants.Click += new System.EventHandler(this.buttonAddCriteria_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(338, 23);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(294, 145);
            this.tabControl1.TabIndex = 44;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.buttonRemoveCriteriaVariables);
            this.tabPage1.Controls.Add(this.buttonAddCriteriaVariables);
            this.tabPage1.Controls.Add(this.dgvCriteriaVariables);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(286, 119);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Variables";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // buttonRemoveCriteriaVariables
            // 
            this.buttonRemoveCriteriaVariables.Image = global::MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties.Resources.Minus;
            this.buttonRemoveCriteriaVariables.Location = new System.Drawing.Point(256, 6);
            this.buttonRemoveCriteriaVariables.Name = "buttonRemoveCriteriaVariables";
            this.buttonRemoveCriteriaVariables.Size = new System.Drawing.Size(14, 14);
            this.buttonRemoveCriteriaVariables.TabIndex = 47;
            this.buttonRemoveCriteriaVariables.UseVisualStyleBackColor = true;
            this.buttonRemoveCriteriaVariables.Click += new System.EventHandler(this.buttonRemoveCriteriaVariables_Click);
            // 
            // buttonAddCriteriaVariables
            // 
            this.buttonAddCriteriaVariables.Image = global::MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties.Resources.plus;
            this.buttonAddCriteriaVariables.Location = new System.Drawing.Point(272, 6);
            this.buttonAddCriteriaVariables.Name = "buttonAddCriteriaVariables";
            this.buttonAddCriteriaVariables.Size = new System.Drawing.Size(14, 14);
            this.buttonAddCriteriaVariables.TabIndex = 46;
            this.buttonAddCriteriaVariables.UseVisualStyleBackColor = true;
            this.buttonAddCriteriaVariables.Click += new System.EventHandler(this.buttonAddCriteriaVariables_Click);
            // 
            // dgvCriteriaVariables
            // 
            this.dgvCriteriaVariables.AllowUserToAddRows = false;
            this.dgvCriteriaVariables.AllowUserToDeleteRows = false;
            this.dgvCriteriaVariables.AllowUserToResizeColumns = false;
            this.dgvCriteriaVariables.AllowUserToResizeRows = false;
            this.dgvCriteriaVariables.BackgroundColor = System.Drawing.Color.White;
            this.dgvCriteriaVariables.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvCriteriaVariables.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvCriteriaVariables.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvCriteriaVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumn1,
            this.dataGridViewComboBoxColumn2,
            this.Variable});
            this.dgvCriteriaVariables.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvCriteriaVariables.Location = new System.Drawing.Point(0, 0);
            this.dgvCriteriaVariables.Name = "dgvCriteriaVariables";
            this.dgvCriteriaVariables.RowHeadersVisible = false;
            this.dgvCriteriaVariables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCriteriaVariables.Size = new System.Drawing.Size(292, 123);
            this.dgvCriteriaVariables.TabIndex = 45;
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dataGridViewComboBoxColumn1.HeaderText = "Attribute";
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Width = 103;
            // 
            // dataGridViewComboBoxColumn2
            // 
            this.dataGridViewComboBoxColumn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dataGridViewComboBoxColumn2.HeaderText = "Operator";
            this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
            this.dataGridViewComboBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewComboBoxColumn2.Width = 55;
            // 
            // Variable
            // 
            this.Variable.HeaderText = "Variable";
            this.Variable.Name = "Variable";
            this.Variable.Width = 130;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.buttonRemoveCriteriaConstants);
            this.tabPage2.Controls.Add(this.buttonAddCriteriaConstants);
            this.tabPage2.Controls.Add(this.grdCriteriaConstants);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(286, 125);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Constants";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage3);
            this.tabControl2.Controls.Add(this.tabPage4);
            this.tabControl2.Location = new System.Drawing.Point(12, 182);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(638, 200);
            this.tabControl2.TabIndex = 45;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.tabControl1);
            this.tabPage3.Controls.Add(this.labelCriteria);
            this.tabPage3.Controls.Add(this.labelAttributes);
            this.tabPage3.Controls.Add(this.trvColumns);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(630, 174);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Query";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeFormatDescription);
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeAsOfDate);
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeRangeDescription);
            this.tabPage4.Controls.Add(this.cbxRangeToDateVariables);
            this.tabPage4.Controls.Add(this.cbRangeDateIsDateTime);
            this.tabPage4.Controls.Add(this.txbRangeToDateConstant);
            this.tabPage4.Controls.Add(this.cbxRangeToDateType);
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeRangeDateTo);
            this.tabPage4.Controls.Add(this.label2);
            this.tabPage4.Controls.Add(this.label1);
            this.tabPage4.Controls.Add(this.cbxValidTimeStateQueryType);
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeRangeDateFrom);
            this.tabPage4.Controls.Add(this.cbxAsOfDateType);
            this.tabPage4.Controls.Add(this.cbxRangeFromDateType);
            this.tabPage4.Controls.Add(this.cbxRangeFromDateVariables);
            this.tabPage4.Controls.Add(this.cbxAsOfDateVariables);
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeCurrentDescription);
            this.tabPage4.Controls.Add(this.lblValidTimeStateQyeryTypeAsOfDescription);
            this.tabPage4.Controls.Add(this.txbAsOfDateConstant);
            this.tabPage4.Controls.Add(this.txbRangeFromDateConstant);
            this.tabPage4.Controls.Add(this.cbAsOfDateIsDateTime);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(630, 174);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Options";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // lblValidTimeStateQyeryTypeFormatDescription
            // 
            this.lblValidTimeStateQyeryTypeFormatDescription.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblValidTimeStateQyeryTypeFormatDescription.Location = new System.Drawing.Point(198, 145);
            this.lblValidTimeStateQyeryTypeFormatDescription.Name = "lblValidTimeStateQyeryTypeFormatDescription";
            this.lblValidTimeStateQyeryTypeFormatDescription.Size = new System.Drawing.Size(432, 33);
            this.lblValidTimeStateQyeryTypeFormatDescription.TabIndex = 49;
            this.lblValidTimeStateQyeryTypeFormatDescription.Text = "Date values are specified in yyyy-MM-dd format (i.e. 2011-01-01)\r\nDateTime values" +
    " are specified in yyyy-MM-ddThh:mm:ss format (i.e. 2011-01-01T00:00:00)";
            this.lblValidTimeStateQyeryTypeFormatDescription.Visible = false;
            // 
            // lblValidTimeStateQyeryTypeAsOfDate
            // 
            this.lblValidTimeStateQyeryTypeAsOfDate.AutoSize = true;
            this.lblValidTimeStateQyeryTypeAsOfDate.Location = new System.Drawing.Point(80, 70);
            this.lblValidTimeStateQyeryTypeAsOfDate.Name = "lblValidTimeStateQyeryTypeAsOfDate";
            this.lblValidTimeStateQyeryTypeAsOfDate.Size = new System.Drawing.Size(59, 13);
            this.lblValidTimeStateQyeryTypeAsOfDate.TabIndex = 6;
            this.lblValidTimeStateQyeryTypeAsOfDate.Text = "AsOf Date:";
            // 
            // lblValidTimeStateQyeryTypeRangeDescription
            // 
            this.lblValidTimeStateQyeryTypeRangeDescription.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblValidTimeStateQyeryTypeRangeDescription.Location = new System.Drawing.Point(304, 36);
            this.lblValidTimeStateQyeryTypeRangeDescription.Name = "lblValidTimeStateQyeryTypeRangeDescription";
            this.lblValidTimeStateQyeryTypeRangeDescription.Size = new System.Drawing.Size(323, 27);
            this.lblValidTimeStateQyeryTypeRangeDescription.TabIndex = 5;
            this.lblValidTimeStateQyeryTypeRangeDescription.Text = "Range valid time state query type is used to fetch all records within a period fr" +
    "om dateFrom to dateTo.";
            this.lblValidTimeStateQyeryTypeRangeDescription.Visible = false;
            // 
            // cbxRangeToDateVariables
            // 
            this.cbxRangeToDateVariables.FormattingEnabled = true;
            this.cbxRangeToDateVariables.Location = new System.Drawing.Point(304, 93);
            this.cbxRangeToDateVariables.Name = "cbxRangeToDateVariables";
            this.cbxRangeToDateVariables.Size = new System.Drawing.Size(231, 21);
            this.cbxRangeToDateVariables.TabIndex = 47;
            // 
            // cbRangeDateIsDateTime
            // 
            this.cbRangeDateIsDateTime.AutoSize = true;
            this.cbRangeDateIsDateTime.Location = new System.Drawing.Point(541, 69);
            this.cbRangeDateIsDateTime.Name = "cbRangeDateIsDateTime";
            this.cbRangeDateIsDateTime.Size = new System.Drawing.Size(83, 17);
            this.cbRangeDateIsDateTime.TabIndex = 19;
            this.cbRangeDateIsDateTime.Text = "Is DateTime";
            this.cbRangeDateIsDateTime.UseVisualStyleBackColor = true;
            // 
            // txbRangeToDateConstant
            // 
            this.txbRangeToDateConstant.Location = new System.Drawing.Point(304, 94);
            this.txbRangeToDateConstant.Name = "txbRangeToDateConstant";
            this.txbRangeToDateConstant.Size = new System.Drawing.Size(231, 20);
            this.txbRangeToDateConstant.TabIndex = 18;
            // 
            // cbxRangeToDateType
            // 
            this.cbxRangeToDateType.FormattingEnabled = true;
            this.cbxRangeToDateType.Items.AddRange(new object[] {
            "Variable",
            "Constant"});
            this.cbxRangeToDateType.Location = new System.Drawing.Point(145, 93);
            this.cbxRangeToDateType.Name = "cbxRangeToDateType";
            this.cbxRangeToDateType.Size = new System.Drawing.Size(153, 21);
            this.cbxRangeToDateType.TabIndex = 12;
            this.cbxRangeToDateType.SelectedIndexChanged += new System.EventHandler(this.cbxRangeToDateType_SelectedIndexChanged);
            // 
            // lblValidTimeStateQyeryTypeRangeDateTo
            // 
            this.lblValidTimeStateQyeryTypeRangeDateTo.AutoSize = true;
            this.lblValidTimeStateQyeryTypeRangeDateTo.Location = new System.Drawing.Point(93, 96);
            this.lblValidTimeStateQyeryTypeRangeDateTo.Name = "lblValidTimeStateQyeryTypeRangeDateTo";
            this.lblValidTimeStateQyeryTypeRangeDateTo.Size = new System.Drawing.Size(49, 13);
            this.lblValidTimeStateQyeryTypeRangeDateTo.TabIndex = 8;
            this.lblValidTimeStateQyeryTypeRangeDateTo.Text = "Date To:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(9, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(618, 30);
            this.label2.TabIndex = 2;
            this.label2.Text = "Valid Time State options are required when querying date effective tables to fetc" +
    "h records effective on a specific date or fetch all records effective in period" +
    " of time.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "ValidTimeStateQueryType:";
            // 
            // cbxValidTimeStateQueryType
            // 
            this.cbxValidTimeStateQueryType.FormattingEnabled = true;
            this.cbxValidTimeStateQueryType.Items.AddRange(new object[] {
            "current",
            "asOf",
            "range"});
            this.cbxValidTimeStateQueryType.Location = new System.Drawing.Point(145, 39);
            this.cbxValidTimeStateQueryType.Name = "cbxValidTimeStateQueryType";
            this.cbxValidTimeStateQueryType.Size = new System.Drawing.Size(153, 21);
            this.cbxValidTimeStateQueryType.TabIndex = 0;
            this.cbxValidTimeStateQueryType.SelectedIndexChanged += new System.EventHandler(this.cbxValidTimeStateQueryType_SelectedIndexChanged);
            // 
            // lblValidTimeStateQyeryTypeRangeDateFrom
            // 
            this.lblValidTimeStateQyeryTypeRangeDateFrom.AutoSize = true;
            this.lblValidTimeStateQyeryTypeRangeDateFrom.Location = new System.Drawing.Point(83, 70);
            this.lblValidTimeStateQyeryTypeRangeDateFrom.Name = "lblValidTimeStateQyeryTypeRangeDateFrom";
            this.lblValidTimeStateQyeryTypeRangeDateFrom.Size = new System.Drawing.Size(59, 13);
            this.lblValidTimeStateQyeryTypeRangeDateFrom.TabIndex = 6;
            this.lblValidTimeStateQyeryTypeRangeDateFrom.Text = "Date From:";
            // 
            // cbxAsOfDateType
            // 
            this.cbxAsOfDateType.FormattingEnabled = true;
            this.cbxAsOfDateType.Items.AddRange(new object[] {
            "Variable",
            "Constant"});
            this.cbxAsOfDateType.Location = new System.Drawing.Point(145, 66);
            this.cbxAsOfDateType.Name = "cbxAsOfDateType";
            this.cbxAsOfDateType.Size = new System.Drawing.Size(153, 21);
            this.cbxAsOfDateType.TabIndex = 10;
            this.cbxAsOfDateType.SelectedIndexChanged += new System.EventHandler(this.cbxAsOfDateType_SelectedIndexChanged);
            // 
            // cbxRangeFromDateType
            // 
            this.cbxRangeFromDateType.FormattingEnabled = true;
            this.cbxRangeFromDateType.Items.AddRange(new object[] {
            "Variable",
            "Constant"});
            this.cbxRangeFromDateType.Location = new System.Drawing.Point(145, 66);
            this.cbxRangeFromDateType.Name = "cbxRangeFromDateType";
            this.cbxRangeFromDateType.Size = new System.Drawing.Size(153, 21);
            this.cbxRangeFromDateType.TabIndex = 10;
            this.cbxRangeFromDateType.SelectedIndexChanged += new System.EventHandler(this.cbxRangeFromDateType_SelectedIndexChanged);
            // 
            // cbxRangeFromDateVariables
            // 
            this.cbxRangeFromDateVariables.FormattingEnabled = true;
            this.cbxRangeFromDateVariables.Location = new System.Drawing.Point(304, 66);
            this.cbxRangeFromDateVariables.Name = "cbxRangeFromDateVariables";
            this.cbxRangeFromDateVariables.Size = new System.Drawing.Size(231, 21);
            this.cbxRangeFromDateVariables.TabIndex = 46;
            // 
            // cbxAsOfDateVariables
            // 
            this.cbxAsOfDateVariables.FormattingEnabled = true;
            this.cbxAsOfDateVariables.Location = new System.Drawing.Point(304, 66);
            this.cbxAsOfDateVariables.Name = "cbxAsOfDateVariables";
            this.cbxAsOfDateVariables.Size = new System.Drawing.Size(231, 21);
            this.cbxAsOfDateVariables.TabIndex = 14;
            // 
            // lblValidTimeStateQyeryTypeCurrentDescription
            // 
            this.lblValidTimeStateQyeryTypeCurrentDescription.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblValidTimeStateQyeryTypeCurrentDescription.Location = new System.Drawing.Point(304, 36);
            this.lblValidTimeStateQyeryTypeCurrentDescription.Name = "lblValidTimeStateQyeryTypeCurrentDescription";
            this.lblValidTimeStateQyeryTypeCurrentDescription.Size = new System.Drawing.Size(323, 28);
            this.lblValidTimeStateQyeryTypeCurrentDescription.TabIndex = 3;
            this.lblValidTimeStateQyeryTypeCurrentDescription.Text = "Current valid time state query type is the default behavior. Records that will be" +
    " effective on the current date will be fetched.";
            this.lblValidTimeStateQyeryTypeCurrentDescription.Visible = false;
            // 
            // lblValidTimeStateQyeryTypeAsOfDescription
            // 
            this.lblValidTimeStateQyeryTypeAsOfDescription.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblValidTimeStateQyeryTypeAsOfDescription.Location = new System.Drawing.Point(304, 36);
            this.lblValidTimeStateQyeryTypeAsOfDescription.Name = "lblValidTimeStateQyeryTypeAsOfDescription";
            this.lblValidTimeStateQyeryTypeAsOfDescription.Size = new System.Drawing.Size(323, 27);
            this.lblValidTimeStateQyeryTypeAsOfDescription.TabIndex = 4;
            this.lblValidTimeStateQyeryTypeAsOfDescription.Text = "AsOf valid time state query type is used to fetch records that will be effective " +
    "on the specified date.";
            this.lblValidTimeStateQyeryTypeAsOfDescription.Visible = false;
            // 
            // txbAsOfDateConstant
            // 
            this.txbAsOfDateConstant.Location = new System.Drawing.Point(304, 66);
            this.txbAsOfDateConstant.Name = "txbAsOfDateConstant";
            this.txbAsOfDateConstant.Size = new System.Drawing.Size(231, 20);
            this.txbAsOfDateConstant.TabIndex = 16;
            // 
            // txbRangeFromDateConstant
            // 
            this.txbRangeFromDateConstant.Location = new System.Drawing.Point(304, 67);
            this.txbRangeFromDateConstant.Name = "txbRangeFromDateConstant";
            this.txbRangeFromDateConstant.Size = new System.Drawing.Size(231, 20);
            this.txbRangeFromDateConstant.TabIndex = 16;
            // 
            // cbAsOfDateIsDateTime
            // 
            this.cbAsOfDateIsDateTime.AutoSize = true;
            this.cbAsOfDateIsDateTime.Location = new System.Drawing.Point(541, 68);
            this.cbAsOfDateIsDateTime.Name = "cbAsOfDateIsDateTime";
            this.cbAsOfDateIsDateTime.Size = new System.Drawing.Size(83, 17);
            this.cbAsOfDateIsDateTime.TabIndex = 48;
            this.cbAsOfDateIsDateTime.Text = "Is DateTime";
            this.cbAsOfDateIsDateTime.UseVisualStyleBackColor = true;
            // 
            // lblIsValidTimeStateTableNotification
            // 
            this.lblIsValidTimeStateTableNotification.AutoSize = true;
            this.lblIsValidTimeStateTableNotification.ForeColor = System.Drawing.Color.Red;
            this.lblIsValidTimeStateTableNotification.Location = new System.Drawing.Point(114, 397);
            this.lblIsValidTimeStateTableNotification.Name = "lblIsValidTimeStateTableNotification";
            this.lblIsValidTimeStateTableNotification.Size = new System.Drawing.Size(275, 13);
            this.lblIsValidTimeStateTableNotification.TabIndex = 46;
            this.lblIsValidTimeStateTableNotification.Text = "Valid Time State options are available for selected Table.";
            this.lblIsValidTimeStateTableNotification.Visible = false;
            // 
            // D365FODataReaderEditorUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(662, 614);
            this.Controls.Add(this.lblIsValidTimeStateTableNotification);
            this.Controls.Add(this.tabControl2);
            this.Controls.Add(this.LabelPreview);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.labelEntity);
            this.Controls.Add(this.cbxTables);
            this.Controls.Add(this.btnLoadEntities);
            this.Controls.Add(this.labelConnectionManager2);
            this.Controls.Add(this.cbxConnectionManagers);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.textBoxExplanation);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.dgvPreview);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(678, 652);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(678, 652);
            this.Name = "D365FODataReaderEditorUIForm";
            this.Text = "DataReader Source for MS Dynamics 365 FO";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCriteriaConstants)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCriteriaVariables)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBoxExplanation;
        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.Button btnLoadEntities;
        private System.Windows.Forms.Label labelConnectionManager2;
        private System.Windows.Forms.ComboBox cbxConnectionManagers;
        private System.Windows.Forms.Label labelEntity;
        private System.Windows.Forms.ComboBox cbxTables;
        private System.Windows.Forms.TreeView trvColumns;
        private System.Windows.Forms.Label labelAttributes;
        private System.Windows.Forms.DataGridView grdCriteriaConstants;
        private System.Windows.Forms.Label labelCriteria;
        private System.Windows.Forms.Label LabelPreview;
        private System.Windows.Forms.DataGridView dgvPreview;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button buttonRemoveCriteriaConstants;
        private System.Windows.Forms.Button buttonAddCriteriaConstants;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmAttribute;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmValue;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button buttonRemoveCriteriaVariables;
        private System.Windows.Forms.Button buttonAddCriteriaVariables;
        private System.Windows.Forms.DataGridView dgvCriteriaVariables;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private System.Windows.Forms.DataGridViewComboBoxColumn Variable;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxValidTimeStateQueryType;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeCurrentDescription;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeRangeDescription;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeAsOfDescription;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeRangeDateTo;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeAsOfDate;
        private System.Windows.Forms.ComboBox cbxRangeToDateType;
        private System.Windows.Forms.ComboBox cbxAsOfDateType;
        private System.Windows.Forms.ComboBox cbxAsOfDateVariables;
        private System.Windows.Forms.TextBox txbAsOfDateConstant;
        private System.Windows.Forms.TextBox txbRangeFromDateConstant;
        private System.Windows.Forms.ComboBox cbxRangeFromDateType;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeRangeDateFrom;
        private System.Windows.Forms.CheckBox cbRangeDateIsDateTime;
        private System.Windows.Forms.TextBox txbRangeToDateConstant;
        private System.Windows.Forms.ComboBox cbxRangeToDateVariables;
        private System.Windows.Forms.ComboBox cbxRangeFromDateVariables;
        private System.Windows.Forms.CheckBox cbAsOfDateIsDateTime;
        private System.Windows.Forms.Label lblValidTimeStateQyeryTypeFormatDescription;
        private System.Windows.Forms.Label lblIsValidTimeStateTableNotification;
    }
}
