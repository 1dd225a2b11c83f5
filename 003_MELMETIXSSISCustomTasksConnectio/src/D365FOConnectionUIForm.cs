/*
 * Edits a connection's settings in a dialog whose text boxes show a grey hint while empty.
 * Initialize must run before the form is shown: it stores the manager, fills each box from the
 * matching property or its hint, and hooks the focus handlers that clear and restore hints. OK
 * validates the fields in order and, on success, writes every box back to the manager's properties
 * and closes with OK. Connect builds details from the boxes, reading hints as empty, and shows
 * whether a test connection succeeded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO
{
    public class D365FOConnectionUIForm : Form
    {
        #region Public Members

        public ConnectionManager ConnectionManager;
        public IServiceProvider ServiceProvider;
        /// <summary>
        /// Keyed by text box name; a box whose text equals its entry counts as showing the hint.
        /// The company box has no entry, and the batch size hint "0" also parses as a number.
        /// </summary>
        private readonly Dictionary<string, string> _placeholderTexts = new Dictionary<string, string>
        {
            {"txtAosUri", "AOS URI (e.g. https://acme.cloudax.dynamics.com)"},
            {"txtAdResource", "URL for AD Resource (e.g. https://acme.dynamics.com)"},
            {"txtAdTenant", "URL for AD Tenant (e.g. https://login.windows.net/33333333-4444-5555-6666-777777777777)"},
            {"txtClientAppId", "AppId (e.g. 11111111-2222-3333-4444-555555555555)"},
            {"txtClientAppSecret", "App Secret (e.g. AbcDeFgHigklmNO234pQrStuvw952=)"},
            {"txtMelmetixServer", "Address of the MELMETIX Server"},
            {"txtRecIdBatchSize", "0"}
        };

        #endregion

        #region Constructor

        public D365FOConnectionUIForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
        {
            ConnectionManager = connectionManager;
            ServiceProvider = serviceProvider;
            // Needs ConnectionManager set first, since each box is filled from its properties.
            InitializeTextboxPlaceholders();
        }
        
        public void OnFocusGot(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            // Boxes without an entry get the empty string, so the check below never clears them.
            var placeholderText = _placeholderTexts.ContainsKey(textBox.Name) ? _placeholderTexts[textBox.Name] : string.Empty;
            if (!string.IsNullOrEmpty(placeholderText) && placeholderText == textBox.Text)
            {
                textBox.ForeColor = System.Drawing.Color.Black;
                textBox.Text = string.Empty;
            }
        }

        public void OnFocusLost(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            var placeholderText = _placeholderTexts.ContainsKey(textBox.Name) ? _placeholderTexts[textBox.Name] : string.Empty;
            // Text that is empty or only whitespace is replaced by the hint, or by the empty
            // string for a box with no hint, shown in grey either way; leaving the AOS box holding
            // only spaces puts its hint back.
            if (string.IsNullOrWhiteSpace(textBox.Text) || (!string.IsNullOrEmpty(placeholderText) && placeholderText == textBox.Text))
            {
                textBox.ForeColor = System.Drawing.Color.DarkGray;
                textBox.Text = placeholderText;
            }
            else
            {
                textBox.ForeColor = System.Drawing.Color.Black;
            }
        }

        #endregion

        #region Private Methods
        
        #region Actions

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form.
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var error = new ErrorObject();
            error.SetError(false, null);
            // Only the first failed check is shown, and the dialog then stays open.
            error = ValidateServerInfo();
            if (!error.IsError)
            {
                // Properties are written only after all checks pass.
                SaveConnectionInfo();
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(error.ErrorText);
            }
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // A separate provider from the one the connection manager caches, used only for this
            // test.
            var dataProvider = new D365DataProvider();
            // Built from the boxes as they stand, so the test uses unsaved values.
            var connectionDetails = GetConnectionDetails();
            var connectionStatus =  dataProvider.Connect(connectionDetails);
            if (connectionStatus.IsSuccess)
            {
                lblConnectionStatus.ForeColor = Color.Green;
                lblConnectionStatus.Text = @"Connection established successfully!";
            }
            else
            {
                lblConnectionStatus.ForeColor = Color.Red;
                lblConnectionStatus.Text = @"Failed to establish connection!";
            }

            lblConnectionStatus.Visible = true;
            Cursor = Cursors.Default;
            // Exception details, when present, are shown after the status label, for success and
            // failure alike.
            if (connectionStatus.HasExceptionDetails())
            {
                MessageBox.Show(connectionStatus.ExceptionDetails);
            }
        }

        #endregion

        /// <summary>
        /// Checks run in field order, and each is skipped once one has failed, so only the first
        /// problem is reported. Empty means zero length or the grey hint, so whitespace passes.
        /// </summary>
        private ErrorObject ValidateServerInfo()
        {
            var error = new ErrorObject();
            error.SetError(false, null);

            // ValueOf turns a shown hint into the empty string, so untouched boxes fail here.
            if (!error.IsError && string.IsNullOrEmpty(ValueOf(txtAosUri)))
            {
                error.SetError(true, "Please enter a valid AOS Uri");
            }
            if (!error.IsError && string.IsNullOrEmpty(ValueOf(txtAdResource)))
            {
                error.SetError(true, "Please enter a valid Active Directory Resource");
            }
            if (!error.IsError && string.IsNullOrEmpty(ValueOf(txtAdTenant)))
            {
                error.SetError(true, "Please enter a valid Active Directory Tenant");
            }
            if (!error.IsError && string.IsNullOrEmpty(ValueOf(txtClientAppId)))
            {
                error.SetError(true, "Please enter a valid Active Directory App ID");
            }
            if (!error.IsError && string.IsNullOrEmpty(ValueOf(txtClientAppSecret)))
            {
                error.SetError(true, "Please enter a valid Active Directory App Secret");
            }
            if (!error.IsError && string.IsNullOrEmpty(txtMelmetixServer.Text))
            {
                error.SetError(true, "Please enter a valid MELMETIX Secret");
            }
            if (!error.IsError)
            {
                // Accepts anything int.TryParse takes, negative values included; a failing value
                // is reset to 0 in the box.
                if (string.IsNullOrEmpty(txtRecIdBatchSize.Text) || !int.TryParse(txtRecIdBatchSize.Text, out _))
                {
                    error.SetError(true, "Please enter a valid Rec Id Batch Size");
                    txtRecIdBatchSize.Text = 0.ToString();
                }
            }

            return error;
        }

        private void SaveConnectionInfo()
        {
            // Property names must match those declared on the connection manager. Raw box text is
            // stored, and the batch size stays a string.
            ConnectionManager.Properties["Company"].SetValue(ConnectionManager, txtCompany.Text);
            ConnectionManager.Properties["AosUri"].SetValue(ConnectionManager, txtAosUri.Text);
            ConnectionManager.Properties["AdResource"].SetValue(ConnectionManager, txtAdResource.Text);
            ConnectionManager.Properties["AdTenant"].SetValue(ConnectionManager, txtAdTenant.Text);
            ConnectionManager.Properties["AdClientAppId"].SetValue(ConnectionManager, txtClientAppId.Text);
            ConnectionManager.Properties["AdClientAppSecret"].SetValue(ConnectionManager, txtClientAppSecret.Text);
            ConnectionManager.Properties["AntServer"].SetValue(ConnectionManager, txtMelmetixServer.Text);
            ConnectionManager.Properties["RecIdBatchSize"].SetValue(ConnectionManager, txtRecIdBatchSize.Text);
        }

        /// <summary>
        /// A box that shows its grey hint holds no value. The server and batch size boxes are not
        /// read through this.
        /// </summary>
        private string ValueOf(TextBox textBox)
        {
            return _placeholderTexts.ContainsKey(textBox.Name) && _placeholderTexts[textBox.Name] == textBox.Text ? string.Empty : textBox.Text;
        }

        private D365ConnectionDetails GetConnectionDetails()
        {
            // Server and batch size are read raw, so their hints, if shown, are passed on as text.
            var connectionDetails = new D365ConnectionDetails()
            {
                Company = txtCompany.Text,
                AosUri = ValueOf(txtAosUri),
                AdResource = ValueOf(txtAdResource),
                AdTenant = ValueOf(txtAdTenant),
                AdClientAppId = ValueOf(txtClientAppId),
                AdClientAppSecret = ValueOf(txtClientAppSecret),
                AntServer = txtMelmetixServer.Text,
                RecIdBatchSize = txtRecIdBatchSize.Text
            };
            return connectionDetails;
        }

        private void InitializeTextboxPlaceholders()
        {
            InitializeTextboxPlaceholder("txtCompany", txtCompany, "Company");
            InitializeTextboxPlaceholder("txtAosUri", txtAosUri, "AosUri");
            InitializeTextboxPlaceholder("txtAdResource", txtAdResource, "AdResource");
            InitializeTextboxPlaceholder("txtAdTenant", txtAdTenant, "AdTenant");
            InitializeTextboxPlaceholder("txtClientAppId", txtClientAppId, "AdClientAppId");
            InitializeTextboxPlaceholder("txtClientAppSecret", txtClientAppSecret, "AdClientAppSecret");
            InitializeTextboxPlaceholder("txtMelmetixServer", txtMelmetixServer, "AntServer");
            InitializeTextboxPlaceholder("txtRecIdBatchSize", txtRecIdBatchSize, "RecIdBatchSize");
        }

        private void InitializeTextboxPlaceholder(string textBoxName, TextBox textBox, string connectionStringParameterName)
        {
            if (textBoxName == null || textBox == null)
            {
                return;
            }
            // A property name the manager lacks is treated like a null value.
            var connectionStringPropertyValue = ConnectionManager.Properties.Contains(connectionStringParameterName) ? ConnectionManager.Properties[connectionStringParameterName].GetValue(ConnectionManager) : null;
            // An empty string is not null, so a stored empty value shows as an empty black box
            // rather than the hint. With no stored value and no hint, as for the company box, the
            // text is left unchanged.
            if (connectionStringPropertyValue != null)
            {
                textBox.ForeColor = System.Drawing.Color.Black;
                textBox.Text = connectionStringPropertyValue.ToString();
            }
            else if (_placeholderTexts.ContainsKey(textBoxName))
            {
                textBox.ForeColor = System.Drawing.Color.DarkGray;
                textBox.Text = _placeholderTexts[textBoxName];
            }

            // Hooked for every box, including those without a hint, where OnFocusLost only blanks
            // out whitespace.
            textBox.GotFocus += OnFocusGot;
            textBox.LostFocus += OnFocusLost;
        }


        #region UI Components

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox1;
        private TextBox textBoxExplanationText;
        private TextBox txtCompany;
        private Label labelServer;
        private TextBox txtAdResource;
        private Label label1;
        private TextBox txtAosUri;
        private Label label2;
        private TextBox txtClientAppId;
        private Label label3;
        private TextBox txtAdTenant;
        private Label label4;
        private TextBox txtClientAppSecret;
        private Label label5;
        private TextBox txtMelmetixServer;
        private Label label6;
        private Label label7;
        private TextBox txtRecIdBatchSize;
        private Button buttonConnect;
        private Label lblConnectionStatus;
        private Button buttonCancel;
        private Button buttonOK;

        /// <summary>
        /// Disposes the designer container only when called from Dispose rather than from the
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. The boxes take tab stops 1 to 8 in field order, Connect takes
        /// 9, OK 10 and Cancel 0. The status label starts hidden until a test runs, and equal
        /// minimum and maximum sizes keep the window from being resized.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(D365FOConnectionUIForm));
            this.pictureBox1 = new PictureBox();
            this.textBoxExplanationText = new TextBox();
            this.txtCompany = new TextBox();
            this.labelServer = new Label();
            this.txtAdResource = new TextBox();
            this.label1 = new Label();
            this.txtAosUri = new TextBox();
            this.label2 = new Label();
            this.txtClientAppId = new TextBox();
            this.label3 = new Label();
            this.txtAdTenant = new TextBox();
            this.label4 = new Label();
            this.txtClientAppSecret = new TextBox();
            this.label5 = new Label();
            this.txtMelmetixServer = new TextBox();
            this.label6 = new Label();
            this.label7 = new Label();
            this.txtRecIdBatchSize = new TextBox();
            this.buttonConnect = new Button();
            this.lblConnectionStatus = new Label();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Image = Properties.Resources.SSIS64;
            this.pictureBox1.Location = new Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(64, 64);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            // 
            // textBoxExplanationText
            // 
            this.textBoxExplanationText.BackColor = Color.White;
            this.textBoxExplanationText.BorderStyle = BorderStyle.None;
            this.textBoxExplanationText.Location = new Point(94, 12);
            this.textBoxExplanationText.Multiline = true;
            this.textBoxExplanationText.Name = "textBoxExplanationText";
            this.textBoxExplanationText.ReadOnly = true;
            this.textBoxExplanationText.Size = new Size(223, 91);
            this.textBoxExplanationText.TabIndex = 20;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = "Specify how to connect to Microsoft Dynamics 365 FO. Specify the Company, AOS, AD, MELMETIX Server details. Finally, click the Connect button to connect to the server in order to test the connection.\r\n";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new Point(13, 109);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new Size(304, 20);
            this.txtCompany.TabIndex = 1;
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new Point(10, 92);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new Size(51, 13);
            this.labelServer.TabIndex = 24;
            this.labelServer.Text = "Company";
            // 
            // txtAdResource
            // 
            this.txtAdResource.Location = new Point(12, 194);
            this.txtAdResource.Name = "txtAdResource";
            this.txtAdResource.Size = new Size(304, 20);
            this.txtAdResource.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 178);
            this.label1.Name = "label1";
            this.label1.Size = new Size(71, 13);
            this.label1.TabIndex = 26;
            this.label1.Text = "AD Resource";
            // 
            // txtAosUri
            // 
            this.txtAosUri.Location = new Point(13, 151);
            this.txtAosUri.Name = "txtAosUri";
            this.txtAosUri.Size = new Size(304, 20);
            this.txtAosUri.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 134);
            this.label2.Name = "label2";
            this.label2.Size = new Size(45, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "AOS Uri";
            // 
            // txtClientAppId
            // 
            this.txtClientAppId.Location = new Point(12, 280);
            this.txtClientAppId.Name = "txtClientAppId";
            this.txtClientAppId.Size = new Size(304, 20);
            this.txtClientAppId.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(9, 264);
            this.label3.Name = "label3";
            this.label3.Size = new Size(87, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "AD Client App ID";
            // 
            // txtAdTenant
            // 
            this.txtAdTenant.Location = new Point(12, 233);
            this.txtAdTenant.Name = "txtAdTenant";
            this.txtAdTenant.Size = new Size(304, 20);
            this.txtAdTenant.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(10, 217);
            this.label4.Name = "label4";
            this.label4.Size = new Size(59, 13);
            this.label4.TabIndex = 32;
            this.label4.Text = "AD Tenant";
            // 
            // txtClientAppSecret
            // 
            this.txtClientAppSecret.Location = new Point(12, 319);
            this.txtClientAppSecret.Name = "txtClientAppSecret";
            this.txtClientAppSecret.Size = new Size(304, 20);
            this.txtClientAppSecret.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(9, 303);
            this.label5.Name = "label5";
            this.label5.Size = new Size(107, 13);
            this.label5.TabIndex = 34;
            this.label5.Text = "AD Client App Secret";
            // 
            // txtMelmetixServer
            // 
            this.txtMelmetixServer.Location = new Point(12, 362);
            this.txtMelmetixServer.Name = "txtMelmetixServer";
            this.txtMelmetixServer.Size = new Size(304, 20);
            this.txtMelmetixServer.TabIndex = 7;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(9, 346);
            this.label6.Name = "label6";
            this.label6.Size = new Size(81, 13);
            this.label6.TabIndex = 36;
            this.label6.Text = "MELMETIX Server";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(9, 395);
            this.label7.Name = "label7";
            this.label7.Size = new Size(95, 13);
            this.label7.TabIndex = 39;
            this.label7.Text = "Rec ID Batch Size";
            // 
            // txtRecIdBatchSize
            // 
            this.txtRecIdBatchSize.Location = new Point(12, 411);
            this.txtRecIdBatchSize.Name = "txtRecIdBatchSize";
            this.txtRecIdBatchSize.Size = new Size(304, 20);
            this.txtRecIdBatchSize.TabIndex = 8;
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new Point(17, 451);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new Size(84, 23);
            this.buttonConnect.TabIndex = 9;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new EventHandler(this.buttonConnect_Click);
            // 
            // lblConnectionStatus
            // 
            this.lblConnectionStatus.Location = new Point(123, 451);
            this.lblConnectionStatus.Name = "lblConnectionStatus";
            this.lblConnectionStatus.Size = new Size(194, 23);
            this.lblConnectionStatus.TabIndex = 42;
            this.lblConnectionStatus.Text = "Connection established successfully";
            this.lblConnectionStatus.TextAlign = ContentAlignment.MiddleRight;
            this.lblConnectionStatus.Visible = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(165, 489);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(246, 489);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 10;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // D365FOConnectionUIForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(337, 522);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.lblConnectionStatus);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.txtRecIdBatchSize);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtMelmetixServer);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtClientAppSecret);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtAdTenant);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtClientAppId);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtAosUri);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtAdResource);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(353, 560);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(353, 560);
            this.Name = "ConnectionUIForm";
            this.Text = "MELMETIX Connect for MS Dynamics 365 FO";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion
    }
}
