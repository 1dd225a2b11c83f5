// Stand-in for the SSIS API (Microsoft.SqlServer.Dts.Runtime.Wrapper) for running this project's
// plug-ins outside SSIS: only the members the project calls.

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
    /// <summary>
    /// Data type of a pipeline column, with SSIS's documented numeric values.
    /// </summary>
    public enum DataType
    {
        DT_I2 = 2,
        DT_I4 = 3,
        DT_R4 = 4,
        DT_R8 = 5,
        DT_DATE = 7,
        DT_BOOL = 11,
        DT_DECIMAL = 14,
        DT_I1 = 16,
        DT_UI1 = 17,
        DT_UI2 = 18,
        DT_UI4 = 19,
        DT_I8 = 20,
        DT_UI8 = 21,
        DT_GUID = 72,
        DT_BYTES = 128,
        DT_STR = 129,
        DT_WSTR = 130,
        DT_NUMERIC = 131,
        DT_DBDATE = 133,
        DT_DBTIMESTAMP = 135,
        DT_TEXT = 302
    }

    public interface IDTSVariable100
    {
        object Value { get; }
    }

    /// <summary>
    /// The variables a dispenser handed out; readable only until Unlock.
    /// </summary>
    public interface IDTSVariables100
    {
        IDTSVariable100 this[object index] { get; }

        void Unlock();
    }

    public interface IDTSVariableDispenser100
    {
        void LockForRead(string variable);

        void GetVariables(out IDTSVariables100 variables);
    }

    /// <summary>
    /// A connection manager as a pipeline component sees it; DtsConvert turns it back into the
    /// runtime ConnectionManager.
    /// </summary>
    public interface IDTSConnectionManager100
    {
    }
}
