// Stand-in for the SSIS API (Microsoft.SqlServer.Dts.Pipeline) for running this project's plug-ins
// outside SSIS: only the members the project calls.

using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline
{
    public enum ComponentType
    {
        SourceAdapter
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DtsPipelineComponentAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public ComponentType ComponentType { get; set; }
        public string IconResource { get; set; }
        public string UITypeName { get; set; }
    }

    /// <summary>
    /// Base of a data flow component. The host sets ComponentMetaData, BufferManager and
    /// VariableDispenser, then calls the virtual methods in SSIS's order.
    /// </summary>
    public class PipelineComponent
    {
        // SSIS's documented managed type of each buffer type (one to one).
        private static readonly Dictionary<Type, DataType> BufferTypes = new Dictionary<Type, DataType>
        {
            { typeof(string), DataType.DT_WSTR },
            { typeof(byte[]), DataType.DT_BYTES },
            { typeof(DateTime), DataType.DT_DBTIMESTAMP },
            { typeof(decimal), DataType.DT_NUMERIC },
            { typeof(Guid), DataType.DT_GUID },
            { typeof(sbyte), DataType.DT_I1 },
            { typeof(short), DataType.DT_I2 },
            { typeof(int), DataType.DT_I4 },
            { typeof(long), DataType.DT_I8 },
            { typeof(bool), DataType.DT_BOOL },
            { typeof(float), DataType.DT_R4 },
            { typeof(double), DataType.DT_R8 },
            { typeof(byte), DataType.DT_UI1 },
            { typeof(ushort), DataType.DT_UI2 },
            { typeof(uint), DataType.DT_UI4 },
            { typeof(ulong), DataType.DT_UI8 }
        };

        public IDTSComponentMetaData100 ComponentMetaData { get; set; }
        public IDTSBufferManager100 BufferManager { get; set; }
        public IDTSVariableDispenser100 VariableDispenser { get; set; }

        public virtual void ProvideComponentProperties()
        {
        }

        public virtual void ReinitializeMetaData()
        {
        }

        public virtual DTSValidationStatus Validate()
        {
            return DTSValidationStatus.VS_ISVALID;
        }

        public virtual void AcquireConnections(object transaction)
        {
        }

        public virtual void ReleaseConnections()
        {
        }

        public virtual void PreExecute()
        {
        }

        public virtual void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
        }

        /// <summary>
        /// Clears the outputs and custom properties (this stand-in has no inputs); the runtime
        /// connections stay.
        /// </summary>
        public void RemoveAllInputsOutputsAndCustomProperties()
        {
            ComponentMetaData.OutputCollection.RemoveAll();
            ComponentMetaData.CustomPropertyCollection.RemoveAll();
        }

        /// <summary>
        /// The buffer type of a managed type; a type SSIS does not map becomes DT_WSTR.
        /// </summary>
        protected static DataType DataRecordTypeToBufferType(Type type)
        {
            DataType dataType;
            return BufferTypes.TryGetValue(type, out dataType) ? dataType : DataType.DT_WSTR;
        }

        /// <summary>
        /// The buffer type managed code holds a value of dt in: DECIMAL as NUMERIC, DATE and DBDATE
        /// as DBTIMESTAMP, STR as WSTR, TEXT as WSTR (which is long); others unchanged.
        /// </summary>
        protected static DataType ConvertBufferDataTypeToFitManaged(DataType dt, ref bool isLong)
        {
            switch (dt)
            {
                case DataType.DT_DECIMAL:
                    return DataType.DT_NUMERIC;
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                    return DataType.DT_DBTIMESTAMP;
                case DataType.DT_STR:
                    return DataType.DT_WSTR;
                case DataType.DT_TEXT:
                    isLong = true;
                    return DataType.DT_WSTR;
                default:
                    return dt;
            }
        }

        /// <summary>
        /// The managed type of a buffer type, or null for one SSIS does not map.
        /// </summary>
        internal static Type BufferTypeToDataRecordType(DataType dt)
        {
            bool isLong = false;
            var fit = ConvertBufferDataTypeToFitManaged(dt, ref isLong);
            foreach (var pair in BufferTypes)
            {
                if (pair.Value == fit)
                {
                    return pair.Key;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Makes the buffer of an output and maps lineage ids to its column indexes: column i of the
    /// buffer is the output's i-th output column, so FindColumnByLineageID(output.Buffer, id) is the
    /// position of that column in the output.
    /// </summary>
    public sealed class BufferManager : IDTSBufferManager100
    {
        private readonly IDTSComponentMetaData100 _metaData;

        public BufferManager(IDTSComponentMetaData100 metaData)
        {
            _metaData = metaData;
        }

        public PipelineBuffer CreateBuffer(int outputID)
        {
            var output = _metaData.OutputCollection.FindObjectByID(outputID);
            var types = new List<Type>();
            var lengths = new List<int>();
            foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
            {
                types.Add(PipelineComponent.BufferTypeToDataRecordType(column.DataType));
                lengths.Add(column.Length);
            }
            return new PipelineBuffer(types.ToArray(), lengths.ToArray());
        }

        public int FindColumnByLineageID(int hBufferType, int hLineageID)
        {
            foreach (IDTSOutput100 output in _metaData.OutputCollection)
            {
                if (output.Buffer != hBufferType)
                {
                    continue;
                }
                int index = 0;
                foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                {
                    if (column.LineageID == hLineageID)
                    {
                        return index;
                    }
                    index++;
                }
            }
            throw new ArgumentException("Buffer type " + hBufferType + " has no column with lineage ID " + hLineageID + ".");
        }
    }

    /// <summary>
    /// The rows a source adds. A value set into a column is converted to the column's managed type
    /// (null and DBNull give NULL); a string longer than the column's length does not fit.
    /// </summary>
    public class PipelineBuffer
    {
        private readonly Type[] _types;
        private readonly int[] _lengths;
        private readonly List<object[]> _rows = new List<object[]>();

        internal PipelineBuffer(Type[] types, int[] lengths)
        {
            _types = types;
            _lengths = lengths;
        }

        public int ColumnCount => _types.Length;
        public int RowCount => _rows.Count;
        public bool EndOfRowset { get; private set; }

        public object this[int columnIndex]
        {
            set { CurrentRow[columnIndex] = Fit(columnIndex, value); }
        }

        public void AddRow()
        {
            _rows.Add(new object[ColumnCount]);
        }

        public void SetNull(int columnIndex)
        {
            CurrentRow[columnIndex] = null;
        }

        public void SetEndOfRowset()
        {
            EndOfRowset = true;
        }

        /// <summary>
        /// The value of a column of a row; null when it is NULL.
        /// </summary>
        public object GetValue(int rowIndex, int columnIndex)
        {
            return _rows[rowIndex][columnIndex];
        }

        private object[] CurrentRow => _rows[_rows.Count - 1];

        private object Fit(int columnIndex, object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            var type = _types[columnIndex];
            var converted = type == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            var text = converted as string;
            if (text != null && _lengths[columnIndex] > 0 && text.Length > _lengths[columnIndex])
            {
                throw new ArgumentException("The value is too large to fit in column " + columnIndex + " of the buffer.");
            }
            return converted;
        }
    }
}
