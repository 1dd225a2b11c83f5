/*
 * Designer editor for the BC connection manager: the designer calls Initialize first, then Edit,
 * which shows the form and reports whether the user confirmed with OK.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC
{
    /// <summary>
    /// Designer-side editor for the BC connection; Edit opens D365BCConnectionUIForm on the
    /// connection stored by Initialize.
    /// </summary>
    public class D365BCConnectionUI : IDtsConnectionManagerUI
    {
        private ConnectionManager _connection;
        private IServiceProvider _provider;

        /// <summary>
        /// Deleting needs no cleanup here.
        /// </summary>
        public void Delete(IWin32Window parentWindow)
        {
        }

        public bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
        {
            var connUI = new D365BCConnectionUIForm();
            // The form is given whatever Initialize stored; if Edit ran before Initialize, both
            // would be null.
            connUI.Initialize(_connection, _provider);
            return connUI.ShowDialog(parentWindow) == DialogResult.OK;
        }

        public bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
        {
            // New accepts at once without showing a dialog.
            return true;
        }

        public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
        {
            _connection = connectionManager;
            _provider = serviceProvider;
        }
    }
}
