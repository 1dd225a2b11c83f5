using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MELMETIX.ExampleHost;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO;
using Microsoft.SqlServer.Dts.Runtime;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MELMETIX.Tests
{
    /// <summary>
    /// The connection dialogs (003, 008) as the designer opens them: the UI class the attribute
    /// names, its Initialize, then the form's Initialize as Edit does (never ShowDialog).
    /// </summary>
    public class ConnectionDialogTests
    {
        // connection property → text box
        private static readonly Dictionary<string, string> FoBoxes = new Dictionary<string, string>
        {
            { "Company", "txtCompany" }, { "AosUri", "txtAosUri" }, { "AdResource", "txtAdResource" }, { "AdTenant", "txtAdTenant" },
            { "AdClientAppId", "txtClientAppId" }, { "AdClientAppSecret", "txtClientAppSecret" }, { "AntServer", "txtMelmetixServer" }, { "RecIdBatchSize", "txtRecIdBatchSize" }
        };

        private static readonly Dictionary<string, string> BcBoxes = new Dictionary<string, string>
        {
            { "Company", "txtCompany" }, { "AosUri", "txtAosUri" }, { "Username", "txtUsername" }, { "Password", "txtPassword" },
            { "Tenant", "txtTenant" }, { "RecIdBatchSize", "txtRecIdBatchSize" }, { "MELMETIXServer", "txtAntServer" }
        };

        private static Package CreatePackage(string kind, JObject connection)
        {
            return Host.CreatePackage(SsisFlowTests.Settings(kind, new JObject(), connection: connection), kind);
        }

        private static T Open<T>(Package package, Action<T, ConnectionManager, IServiceProvider> initialize) where T : Form, new()
        {
            var ui = Host.CreateConnectionUI(package);
            var form = new T();
            initialize(form, Dialogs.Field<ConnectionManager>(ui, "_connection"), Dialogs.Field<IServiceProvider>(ui, "_provider"));
            return form;
        }

        private static (string, Color) Box(Form form, string name)
        {
            var control = Dialogs.Field<Control>(form, name);
            return (control.Text, control.ForeColor);
        }

        private static void Fill(Form form, Dictionary<string, string> boxes, JObject values)
        {
            foreach (var box in boxes)
            {
                Dialogs.Field<TextBox>(form, box.Value).Text = (string)values[box.Key];
            }
        }

        private static SortedDictionary<string, string> Stored(Package package)
        {
            var inner = package.Connection.InnerObject;
            return new SortedDictionary<string, string>(inner.GetType().GetProperties().ToDictionary(p => p.Name, p => (string)p.GetValue(inner)));
        }

        private static SortedDictionary<string, string> Values(JObject values)
        {
            return new SortedDictionary<string, string>(values.Properties().ToDictionary(p => p.Name, p => (string)p.Value));
        }

        private static D365FOConnectionUIForm OpenFo(Package package)
        {
            return Open<D365FOConnectionUIForm>(package, (f, c, s) => f.Initialize(c, s));
        }

        private static D365BCConnectionUIForm OpenBc(Package package)
        {
            return Open<D365BCConnectionUIForm>(package, (f, c, s) => f.Initialize(c, s));
        }

        [Fact]
        public void FoDialogShowsStoredPropertiesAndPlaceholdersAndTestsTheConnection()
        {
            var connection = SsisFlowTests.Connection("fo");
            connection.Remove("AdResource");
            connection.Remove("RecIdBatchSize");
            using (var form = OpenFo(CreatePackage("fo", connection)))
            {
                Assert.Equal((FoServers.Company, Color.Black), Box(form, "txtCompany"));
                Assert.Equal((FoServers.Instance.AosUri, Color.Black), Box(form, "txtAosUri"));
                Assert.Equal((FoServers.Secret, Color.Black), Box(form, "txtClientAppSecret"));
                Assert.Equal(("URL for AD Resource (e.g. https://acme.dynamics.com)", Color.DarkGray), Box(form, "txtAdResource"));
                Assert.Equal(("0", Color.DarkGray), Box(form, "txtRecIdBatchSize"));

                Dialogs.Field<TextBox>(form, "txtAdResource").Text = FoServers.Instance.Resource;
                Assert.Empty(Dialogs.Messages(() => Dialogs.Click(form, "buttonConnect_Click")));
                Assert.Equal(("Connection established successfully!", Color.Green), Box(form, "lblConnectionStatus"));

                // another tenant, so that no token cached for the right secret answers
                Dialogs.Field<TextBox>(form, "txtAdTenant").Text = FoServers.Instance.SignInUri + "/dialog.onmicrosoft.com";
                Dialogs.Field<TextBox>(form, "txtClientAppSecret").Text = "wrong-secret";
                Dialogs.Messages(() => Dialogs.Click(form, "buttonConnect_Click"));
                Assert.Equal(("Failed to establish connection!", Color.Red), Box(form, "lblConnectionStatus"));
            }
        }

        [Fact]
        public void FoDialogOkChecksTheFieldsThenSavesEveryPropertyForTheNextFlowAndCancelSavesNothing()
        {
            var stale = new JObject(FoBoxes.Keys.Select(k => new JProperty(k, "old")));
            stale["AosUri"] = "https://localhost:1";
            var good = SsisFlowTests.Connection("fo");
            var package = CreatePackage("fo", stale);

            using (var form = OpenFo(package))
            {
                Fill(form, FoBoxes, good);
                var aosUri = Dialogs.Field<TextBox>(form, "txtAosUri");
                aosUri.Text = "";
                Assert.Equal(new[] { "Please enter a valid AOS Uri" }, Dialogs.Messages(() => Dialogs.Click(form, "buttonOK_Click")));
                // left blank, the box shows its grey hint, which is no value either
                form.OnFocusLost(aosUri, EventArgs.Empty);
                Assert.Equal(new[] { "Please enter a valid AOS Uri" }, Dialogs.Messages(() => Dialogs.Click(form, "buttonOK_Click")));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
            using (var form = OpenFo(package))
            {
                Fill(form, FoBoxes, good);
                Dialogs.Click(form, "buttonCancel_Click");
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            Assert.Equal(Values(stale), Stored(package));

            using (var form = OpenFo(package))
            {
                Fill(form, FoBoxes, good);
                Assert.Empty(Dialogs.Messages(() => Dialogs.Click(form, "buttonOK_Click")));
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal(Values(good), Stored(package));
            var buffer = SsisFlowTests.Run(package, SsisFlowTests.Side("CUSTTABLE", "ACCOUNTNUM"));
            Assert.Equal(new object[] { "US-001", "US-002", "US-003", "US-004", "US-005" }, SsisFlowTests.Column(buffer, 0));
        }

        [Fact]
        public void BcDialogShowsStoredPropertiesAndPlaceholdersAndTestsTheConnection()
        {
            var connection = SsisFlowTests.Connection("bc");
            connection.Remove("Tenant");
            connection.Remove("RecIdBatchSize");
            connection.Remove("MELMETIXServer");
            using (var form = OpenBc(CreatePackage("bc", connection)))
            {
                Assert.Equal((BcServer.Company, Color.Black), Box(form, "txtCompany"));
                Assert.Equal((BcServer.Instance.AosUri, Color.Black), Box(form, "txtAosUri"));
                Assert.Equal((BcServer.Key, Color.Black), Box(form, "txtPassword"));
                Assert.Equal(("Tenant ID (e.g. 11111111-2222-3333-4444-555555555555)", Color.DarkGray), Box(form, "txtTenant"));
                Assert.Equal(("0", Color.DarkGray), Box(form, "txtRecIdBatchSize"));
                Assert.Equal(("localhost", Color.DarkGray), Box(form, "txtAntServer"));

                Dialogs.Field<TextBox>(form, "txtTenant").Text = BcServer.Tenant;
                Assert.Empty(Dialogs.Messages(() => Dialogs.Click(form, "ButtonConnect_Click")));
                Assert.Equal(("Connection established successfully!", Color.Green), Box(form, "lblConnectionStatus"));

                Dialogs.Field<TextBox>(form, "txtPassword").Text = "wrong-key";
                Dialogs.Messages(() => Dialogs.Click(form, "ButtonConnect_Click"));
                Assert.Equal(("Failed to establish connection!", Color.Red), Box(form, "lblConnectionStatus"));
            }
        }

        [Fact]
        public void BcDialogOkChecksTheFieldsAndTheLicenceAndSavesNothingWithoutOneNorOnCancel()
        {
            var stale = new JObject(BcBoxes.Keys.Select(k => new JProperty(k, "old")));
            var good = SsisFlowTests.Connection("bc");
            var package = CreatePackage("bc", stale);

            using (var form = OpenBc(package))
            {
                Fill(form, BcBoxes, good);
                var aosUri = Dialogs.Field<TextBox>(form, "txtAosUri");
                aosUri.Text = "";
                Assert.Equal(new[] { "Please enter a valid AOS Uri" }, Dialogs.Messages(() => Dialogs.Click(form, "ButtonOK_Click")));
                // left blank, the box shows its placeholder, which is no value either
                form.OnFocusLost(aosUri, EventArgs.Empty);
                Assert.Equal(new[] { "Please enter a valid AOS Uri" }, Dialogs.Messages(() => Dialogs.Click(form, "ButtonOK_Click")));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);

                // no licence server answers at localhost:1301, so the check refuses
                Fill(form, BcBoxes, good);
                Assert.Equal(new[] { "A valid MELMETIX license including MELMETIX for Dynamics 365 BC is required" },
                    Dialogs.Messages(() => Dialogs.Click(form, "ButtonOK_Click")));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
            using (var form = OpenBc(package))
            {
                Fill(form, BcBoxes, good);
                Dialogs.Click(form, "ButtonCancel_Click");
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            Assert.Equal(Values(stale), Stored(package));
        }
    }
}
