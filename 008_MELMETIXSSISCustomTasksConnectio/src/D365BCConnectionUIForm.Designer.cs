using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC.Properties;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC
{
    partial class D365BCConnectionUIForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(D365BCConnectionUIForm));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.lblConnectionStatus = new System.Windows.Forms.Label();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtTenant = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.textBoxExplanationText = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.txtRecIdBatchSize = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtAosUri = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAntServer = new System.Windows.Forms.TextBox();
            this.labelAntServer = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(186, 526);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 43;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(267, 526);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 53;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // lblConnectionStatus
            // 
            this.lblConnectionStatus.Location = new System.Drawing.Point(148, 478);
            this.lblConnectionStatus.Name = "lblConnectionStatus";
            this.lblConnectionStatus.Size = new System.Drawing.Size(194, 23);
            this.lblConnectionStatus.TabIndex = 64;
            this.lblConnectionStatus.Text = "Connection established successfully";
            this.lblConnectionStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblConnectionStatus.Visible = false;
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(12, 478);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(84, 23);
            this.buttonConnect.TabIndex = 52;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.ButtonConnect_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(13, 333);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(329, 20);
            this.txtPassword.TabIndex = 47;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 317);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(156, 13);
            this.label4.TabIndex = 60;
            this.label4.Text = "Service Access key (Password)";
            // 
            // txtTenant
            // 
            this.txtTenant.Location = new System.Drawing.Point(13, 239);
            this.txtTenant.Name = "txtTenant";
            this.txtTenant.Size = new System.Drawing.Size(329, 20);
            this.txtTenant.TabIndex = 48;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 223);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 59;
            this.label3.Text = "Tenant";
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(13, 286);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(329, 20);
            this.txtUsername.TabIndex = 46;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 270);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 57;
            this.label1.Text = "Service Username";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(12, 140);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(330, 20);
            this.txtCompany.TabIndex = 44;
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(9, 124);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(51, 13);
            this.labelServer.TabIndex = 56;
            this.labelServer.Text = "Company";
            // 
            // textBoxExplanationText
            // 
            this.textBoxExplanationText.BackColor = System.Drawing.Color.White;
            this.textBoxExplanationText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanationText.Location = new System.Drawing.Point(97, 10);
            this.textBoxExplanationText.Multiline = true;
            this.textBoxExplanationText.Name = "textBoxExplanationText";
            this.textBoxExplanationText.ReadOnly = true;
            this.textBoxExplanationText.Size = new System.Drawing.Size(223, 91);
            this.textBoxExplanationText.TabIndex = 55;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = "Specify how to connect to Microsoft Dynamics 365 BC. Specify the Company, AOS Deta" +
    "ils. Finally, click the Connect button to connect to the server in order to test" +
    " the connection.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Image = global::MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC.Properties.Resources.SSIS64;
            this.pictureBox1.Location = new System.Drawing.Point(15, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 54;
            this.pictureBox1.TabStop = false;
            // 
            // txtRecIdBatchSize
            // 
            this.txtRecIdBatchSize.Location = new System.Drawing.Point(13, 381);
            this.txtRecIdBatchSize.Name = "txtRecIdBatchSize";
            this.txtRecIdBatchSize.Size = new System.Drawing.Size(329, 20);
            this.txtRecIdBatchSize.TabIndex = 65;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 365);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(58, 13);
            this.label7.TabIndex = 66;
            this.label7.Text = "Batch Size";
            // 
            // txtAosUri
            // 
            this.txtAosUri.Location = new System.Drawing.Point(12, 189);
            this.txtAosUri.Name = "txtAosUri";
            this.txtAosUri.Size = new System.Drawing.Size(330, 20);
            this.txtAosUri.TabIndex = 67;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 173);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 68;
            this.label2.Text = "AOS Uri";
            // 
            // txtAntServer
            // 
            this.txtAntServer.Location = new System.Drawing.Point(13, 429);
            this.txtAntServer.Name = "txtAntServer";
            this.txtAntServer.Size = new System.Drawing.Size(329, 20);
            this.txtAntServer.TabIndex = 69;
            // 
            // labelAntServer
            // 
            this.labelAntServer.AutoSize = true;
            this.labelAntServer.Location = new System.Drawing.Point(10, 413);
            this.labelAntServer.Name = "labelAntServer";
            this.labelAntServer.Size = new System.Drawing.Size(153, 13);
            this.labelAntServer.TabIndex = 70;
            this.labelAntServer.Text = "MELMETIX Server (e.g. localhost)";
            // 
            // D365BCConnectionUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(354, 561);
            this.Controls.Add(this.labelAntServer);
            this.Controls.Add(this.txtAntServer);
            this.Controls.Add(this.txtAosUri);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtRecIdBatchSize);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.lblConnectionStatus);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtTenant);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(370, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(370, 600);
            this.Name = "D365BCConnectionUIForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MELMETIX Connect for MS Dynamics 365 BC";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label lblConnectionStatus;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtTenant;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox txtRecIdBatchSize;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtAosUri;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAntServer;
        private System.Windows.Forms.Label labelAntServer;
    }
}
