/*
 * Supplies the component's design-time editor. Initialize keeps the component metadata, and Edit
 * later passes that metadata, together with the package's variables and connections, to a modal
 * form and reports whether the user confirmed.
 */
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC
{
    public class D365BCDataReaderEditorUI : IDtsComponentUI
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

        /// <summary>
        /// Returns true only when the form closes with OK, and false for any other result such as
        /// Cancel. The using block disposes the form either way.
        /// </summary>
        public bool Edit(IWin32Window parentWindow, Variables vars, Connections cons)
        {
            using (D365BCDataReaderEditorUIForm form = new D365BCDataReaderEditorUIForm(cons, vars, _metadata))
            {
                if (form.ShowDialog(parentWindow) == DialogResult.OK)
                {
                    return true;
                }
                return false;
            }
        }


        public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, System.IServiceProvider serviceProvider)
        {
            // Edit hands this stored metadata to the form, so if Initialize has not run first, the
            // form receives null.
            this._metadata = dtsComponentMetadata;
        }
    }
}
