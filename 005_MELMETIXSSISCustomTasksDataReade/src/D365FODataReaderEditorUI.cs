/*
 * Connects the data reader to the SSIS designer: Initialize stores the component's metadata, and
 * Edit opens a modal form with the package's connections, variables and that metadata, reporting
 * whether the user confirmed.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO
{
    public class D365FODataReaderEditorUI : IDtsComponentUI
    {
        private IDTSComponentMetaData100 _metadata;

        public Connections Connections;
        public TaskHost TaskHost;

        public void Help(IWin32Window parentWindow)
        {
        }

        public void New(IWin32Window parentWindow)
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }


        public bool Edit(IWin32Window parentWindow, Variables vars, Connections cons)
        {
            // The form is disposed when the dialog closes, whatever the result.
            using (var editor = new D365FODataReaderEditorUIForm(cons, vars, this._metadata))
            {
                if (editor.ShowDialog(parentWindow) == DialogResult.OK)
                {
                    return true;
                }
                // Any result other than OK, including cancel, is reported as no change.
                return false;
            }

        }

        /// <summary>
        /// Edit depends on this having been called first.
        /// </summary>
        public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, System.IServiceProvider serviceProvider)
        {
            this._metadata = dtsComponentMetadata;
        }
    }

}
