// Stand-in for the SSIS API (Microsoft.SqlServer.Dts.Runtime.Design and .Pipeline.Design) for
// running this project's plug-ins outside SSIS: only the members the project calls.

using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.SqlServer.Dts.Runtime.Design
{
    public class ConnectionManagerUIArgs
    {
    }

    public interface IDtsConnectionManagerUI
    {
        void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider);

        bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);

        bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);

        void Delete(IWin32Window parentWindow);
    }
}

namespace Microsoft.SqlServer.Dts.Pipeline.Design
{
    public interface IDtsComponentUI
    {
        void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider);

        void New(IWin32Window parentWindow);

        bool Edit(IWin32Window parentWindow, Variables variables, Connections connections);

        void Delete(IWin32Window parentWindow);

        void Help(IWin32Window parentWindow);
    }
}
