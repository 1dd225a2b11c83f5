/*
 * Links the connection manager to its editing dialog in the designer: Initialize stores the
 * manager and service provider, and Edit opens a fresh form on them and reports whether the user
 * closed it with OK.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO
{
    public class D365FOConnectionUI : IDtsConnectionManagerUI
    {
        #region Private Variables

        private ConnectionManager _connection;
        private IServiceProvider _provider;

        #endregion
        
        #region Public Methods

        public void Help(IWin32Window parentWindow)
        {
        }

        public void New(IWin32Window parentWindow)
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
        {
            var connUI = new D365FOConnectionUIForm();
            // Uses the manager kept by Initialize, not the connections or arguments passed in, so
            // Initialize must run first.
            connUI.Initialize(_connection, _provider);
            return connUI.ShowDialog(parentWindow) == DialogResult.OK;
        }

        public bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
        {
            // Reports success without showing any dialog.
            return true;
        }

        public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
        {
            _connection = connectionManager;
            _provider = serviceProvider;
        }

        #endregion     

    }
}
