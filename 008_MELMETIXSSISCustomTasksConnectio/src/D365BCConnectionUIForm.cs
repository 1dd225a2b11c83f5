/*
 * Lets the user edit a Dynamics 365 BC connection manager's properties in a dialog. Initialize
 * must run before the form is shown: it stores the connection manager and fills each text box from
 * the property of the same role, or shows grey placeholder text when the property is missing or
 * null. The focus handlers clear and restore those placeholders as the user moves between boxes.
 * Connect builds connection details from the boxes and reports a live test result. OK validates
 * the boxes and the license, and only then writes every box back to the connection manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC.Properties;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.ANTServer;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC
{
  public partial class D365BCConnectionUIForm : Form
  {
    /// <summary>
    /// Set by Initialize. It is read and written only through its Properties collection, by
    /// property name.
    /// </summary>
    public ConnectionManager ConnectionManager;
    public IServiceProvider ServiceProvider;
    /// <summary>
    /// Keyed by control Name. An entry is both the grey hint and a sentinel: a box whose text
    /// equals its entry counts as empty. txtCompany has no entry.
    /// </summary>
    private readonly Dictionary<string, string> _placeholderTexts = new Dictionary<string, string>
    {
      {"txtAosUri", "AOS URI (e.g. https://api.businesscentral.dynamics.com/v1.0)"},
      {"txtUsername", "Service Username (e.g. service username, with web access)"},
      {"txtPassword", "Service Access key (Password) (e.g. xxxxx__xx)"},
      {"txtTenant", "Tenant ID (e.g. 11111111-2222-3333-4444-555555555555)"},
      {"txtRecIdBatchSize", "0"},
      {"txtAntServer", "localhost"}
    };

    public D365BCConnectionUIForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Must be called before the form is shown, because the placeholder setup reads properties from
    /// ConnectionManager.
    /// </summary>
    public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
    {
      ConnectionManager = connectionManager;
      ServiceProvider = serviceProvider;

      InitializeTextboxPlaceholders();
    }

    /// <summary>
    /// The third argument is the connection manager property name. SaveConnectionInfo writes back
    /// under the same names, so a rename must change both places.
    /// </summary>
    private void InitializeTextboxPlaceholders()
    {
      InitializeTextboxPlaceholder("txtCompany", txtCompany, "Company");
      InitializeTextboxPlaceholder("txtAosUri", txtAosUri, "AosUri");
      InitializeTextboxPlaceholder("txtUsername", txtUsername, "Username");
      InitializeTextboxPlaceholder("txtPassword", txtPassword, "Password");
      InitializeTextboxPlaceholder("txtTenant", txtTenant, "Tenant");
      InitializeTextboxPlaceholder("txtRecIdBatchSize", txtRecIdBatchSize, "RecIdBatchSize");
      InitializeTextboxPlaceholder("txtAntServer", txtAntServer, "MELMETIXServer");
    }

    private void InitializeTextboxPlaceholder(string textBoxName, TextBox textBox, string connectionStringParameterName)
    {
      if (textBoxName == null || textBox == null)
      {
        return;
      }

      // A property that is absent or holds null falls through to the placeholder branch.
      object connectionStringParameterValue = ConnectionManager.Properties.Contains(connectionStringParameterName) ? ConnectionManager.Properties[connectionStringParameterName].GetValue(ConnectionManager) : null;

      if (connectionStringParameterValue != null)
      {
        textBox.ForeColor = Color.Black;
        textBox.Text = connectionStringParameterValue.ToString();
      }
      else
      {
        // For txtCompany there is no entry, so a null Company leaves the designer's initial text
        // in place.
        if (_placeholderTexts.ContainsKey(textBoxName))
        {
          textBox.ForeColor = Color.DarkGray;
          textBox.Text = _placeholderTexts[textBoxName];
        }
      }
      textBox.GotFocus += OnFocusGot;
      textBox.LostFocus += OnFocusLost;
    }

    private void InitializeTextboxPlaceholder(string checkBoxName, CheckBox checkBox, string connectionStringParameterName)
    {
      if (checkBoxName == null || checkBox == null)
      {
        return;
      }

      object connectionStringParameterValue = ConnectionManager.Properties.Contains(connectionStringParameterName) ? ConnectionManager.Properties[connectionStringParameterName].GetValue(ConnectionManager) : null;

      var valueChecked = false;
      var connectionValue = connectionStringParameterValue?.ToString();
      if (string.IsNullOrWhiteSpace(connectionValue))
      {
        valueChecked = false;
      }

      // Boolean.TryParse fails on null, blank or non-boolean text, so each of those leaves the box
      // unchecked. Only "true" or "false", in any letter case, is taken as the stored state.
      bool connectionValueBoolean;
      if (!Boolean.TryParse(connectionValue, out connectionValueBoolean))
      {
        valueChecked = false;
      }
      else
      {
        valueChecked = connectionValueBoolean;
      }

      checkBox.Checked = valueChecked;

      if (connectionStringParameterValue != null)
      {
        checkBox.ForeColor = Color.Black;
      }
      else
      {
        if (_placeholderTexts.ContainsKey(checkBoxName))
        {
          checkBox.ForeColor = Color.DarkGray;
        }
      }
      checkBox.GotFocus += OnFocusGot;
      checkBox.LostFocus += OnFocusLost;
    }

    /// <summary>
    /// Example: when txtTenant gains focus while showing its "Tenant ID (e.g. …)" hint, it becomes
    /// empty with black text. Text the user typed is never cleared here.
    /// </summary>
    public void OnFocusGot(object sender, EventArgs e)
    {
      var txtBox = (TextBox)sender;
      var placeholder = _placeholderTexts.ContainsKey(txtBox.Name) ? _placeholderTexts[txtBox.Name] : string.Empty;

      if (!string.IsNullOrEmpty(placeholder) && placeholder == txtBox.Text)
      {
        txtBox.ForeColor = Color.Black;
        txtBox.Text = string.Empty;
      }
    }

    /// <summary>
    /// Whitespace-only input is treated as empty. For a box without an entry, placeholder is
    /// string.Empty, so the box is simply blanked.
    /// </summary>
    public void OnFocusLost(object sender, EventArgs e)
    {
      var txtBox = (TextBox)sender;
      var placeholder = _placeholderTexts.ContainsKey(txtBox.Name) ? _placeholderTexts[txtBox.Name] : string.Empty;
      if (string.IsNullOrWhiteSpace(txtBox.Text) || (!string.IsNullOrEmpty(placeholder) && placeholder == txtBox.Text))
      {
        txtBox.ForeColor = Color.DarkGray;
        txtBox.Text = placeholder;
      }
      else
      {
        txtBox.ForeColor = Color.Black;
      }
    }

    private void ButtonCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      return;
    }

    /// <summary>
    /// If validation fails, only a message box appears and DialogResult is left unset, so the
    /// dialog stays open and nothing is saved.
    /// </summary>
    private void ButtonOK_Click(object sender, EventArgs e)
    {
      ErrorObject error = new ErrorObject();
      error.SetError(false, null);

      error = ValidateServerInfo();
      if (!error.IsError)
      {
        SaveConnectionInfo();
        this.DialogResult = DialogResult.OK;
        return;
      }
      else
      {
        MessageBox.Show(error.ErrorText);
      }
    }

    /// <summary>
    /// Tests whatever the boxes hold, without running ValidateServerInfo. The cursor is reset
    /// before any exception details are shown.
    /// </summary>
    private void ButtonConnect_Click(object sender, EventArgs e)
    {
      Cursor = Cursors.WaitCursor;

      D365BCDataProvider dataProvider = new D365BCDataProvider();
      D365BCConnectionDetails connectionDetails = GetConnectionDetails();

      D365BCConnectionStatus connectionStatus = dataProvider.Connect(connectionDetails);

      if (connectionStatus.IsSuccess)
      {
        lblConnectionStatus.ForeColor = Color.Green;
        lblConnectionStatus.Text = "Connection established successfully!";
      }
      else
      {
        lblConnectionStatus.ForeColor = Color.Red;
        lblConnectionStatus.Text = "Failed to establish connection!";
      }

      lblConnectionStatus.Visible = true;

      Cursor = Cursors.Default;

      if (connectionStatus.HasExceptionDetails())
      {
        MessageBox.Show(connectionStatus.ExceptionDetails);
      }
    }

    // add new element in case of adding new element to the connection
    private ErrorObject ValidateServerInfo()
    {
      // Each check runs only while no earlier error is set. The first failure in this order wins
      // and supplies the single message: AOS URI, username, password, tenant, batch size, server,
      // license.
      ErrorObject connectionError = new ErrorObject();
      connectionError.SetError(false, null);

      if (!connectionError.IsError && string.IsNullOrEmpty(ValueOf(txtAosUri)))
        connectionError.SetError(true, "Please enter a valid AOS Uri");
      if (!connectionError.IsError && string.IsNullOrEmpty(ValueOf(txtUsername)))
        connectionError.SetError(true, "Please enter a valid username");
      if (!connectionError.IsError && string.IsNullOrEmpty(ValueOf(txtPassword)))
        connectionError.SetError(true, "Please enter a web service access key");
      if (!connectionError.IsError && string.IsNullOrEmpty(ValueOf(txtTenant)))
        connectionError.SetError(true, "Please enter a valid tenant ID");
      if (!connectionError.IsError)
      {
        int batchSize;
        // Read raw, not through ValueOf, so the placeholder "0" parses and passes. Example: "abc"
        // fails to parse, so the error is set and the box is reset to "0". Negative numbers parse
        // and are accepted.
        if (string.IsNullOrEmpty(txtRecIdBatchSize.Text) || !int.TryParse(txtRecIdBatchSize.Text, out batchSize))
        {
          connectionError.SetError(true, "Please enter a valid batch size");
          txtRecIdBatchSize.Text = (0).ToString();
        }
      } 
      if (!connectionError.IsError && string.IsNullOrEmpty(txtAntServer.Text))
        connectionError.SetError(true, "Please enter a valid MELMETIX Server address");
      if (!connectionError.IsError)
      {
        // The license lookup runs only after every field check has passed. It reads the server box
        // through the lambda, and the returned version is not used.
        var candidateAnt = new LicenseValidator(() => txtAntServer.Text);
        string version;
        if (!candidateAnt.LicenseEnabled(out version))
        {
          connectionError.SetError(true, "A valid MELMETIX license including MELMETIX for Dynamics 365 BC is required");
        }
      }

      return connectionError;
    }

    // add new element in case of adding new element to the connection
    private void SaveConnectionInfo()
    {
      // Writes raw Text. For the four required boxes, validation has already rejected text that
      // equals the placeholder. Company, batch size and server are saved exactly as shown.
      this.ConnectionManager.Properties["Company"].SetValue(this.ConnectionManager, txtCompany.Text);
      this.ConnectionManager.Properties["AosUri"].SetValue(this.ConnectionManager, txtAosUri.Text);
      this.ConnectionManager.Properties["Username"].SetValue(this.ConnectionManager, txtUsername.Text);
      this.ConnectionManager.Properties["Tenant"].SetValue(this.ConnectionManager, txtTenant.Text);
      this.ConnectionManager.Properties["Password"].SetValue(this.ConnectionManager, txtPassword.Text);
      this.ConnectionManager.Properties["RecIdBatchSize"].SetValue(this.ConnectionManager, txtRecIdBatchSize.Text);
      this.ConnectionManager.Properties["MELMETIXServer"].SetValue(this.ConnectionManager, txtAntServer.Text);
    }

    /// <summary>
    /// A box that shows its placeholder description holds no value. The batch size and server
    /// boxes are not read through this, as their placeholders "0" and "localhost" are their
    /// default values.
    /// </summary>
    private string ValueOf(TextBox textBox)
    {
      // Example: txtUsername still showing "Service Username (e.g. …)" yields "", while any other
      // text is returned unchanged.
      return _placeholderTexts.ContainsKey(textBox.Name) && _placeholderTexts[textBox.Name] == textBox.Text ? string.Empty : textBox.Text;
    }

    // add new element in case of adding new element to the connection
    private D365BCConnectionDetails GetConnectionDetails()
    {
      // The four required fields pass through ValueOf, so an unedited hint reaches the data
      // provider as an empty string. Company, batch size and server are passed exactly as typed.
      return new D365BCConnectionDetails
      {
        Company = txtCompany.Text,
        AosUri = ValueOf(txtAosUri),
        Username = ValueOf(txtUsername),
        Tenant = ValueOf(txtTenant),
        Password = ValueOf(txtPassword),
        RecIdBatchSize = txtRecIdBatchSize.Text,
        MELMETIXServer = txtAntServer.Text
      };
    }
  }
}
