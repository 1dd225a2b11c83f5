// Stand-in for the SSIS API (Microsoft.SqlServer.Dts.Pipeline.Wrapper) for running this project's
// plug-ins outside SSIS: only the members the project calls.

using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
    public enum DTSValidationStatus
    {
        /// <summary>
        /// Only VS_ISVALID exists in this stub; the SSIS DTSValidationStatus enum also has
        /// VS_ISBROKEN, VS_NEEDSNEWMETADATA and VS_ISCORRUPT.
        /// </summary>
        VS_ISVALID = 0
    }

    public interface IDTSComponentMetaData100
    {
        string Name { get; set; }
        IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection { get; }
        IDTSOutputCollection100 OutputCollection { get; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }

        void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain);

        CManagedComponentWrapper Instantiate();
    }

    public interface IDTSRuntimeConnectionCollection100
    {
        int Count { get; }
        IDTSRuntimeConnection100 this[object index] { get; }

        IDTSRuntimeConnection100 New();

        void RemoveAll();
    }

    public interface IDTSRuntimeConnection100
    {
        int ID { get; }
        string Name { get; set; }
        string ConnectionManagerID { get; set; }
        IDTSConnectionManager100 ConnectionManager { get; }
    }

    public interface IDTSOutputCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSOutput100 this[object index] { get; }

        IDTSOutput100 New();

        IDTSOutput100 FindObjectByID(int id);

        void RemoveAll();
    }

    public interface IDTSOutput100
    {
        int ID { get; }
        string Name { get; set; }
        int Buffer { get; }
        IDTSOutputColumnCollection100 OutputColumnCollection { get; }
        IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get; }
    }

    public interface IDTSOutputColumnCollection100 : IEnumerable
    {
        IDTSOutputColumn100 New();

        void RemoveObjectByID(int id);
    }

    public interface IDTSOutputColumn100
    {
        int ID { get; }
        int LineageID { get; }
        string Name { get; set; }
        DataType DataType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        int CodePage { get; }
        int ExternalMetadataColumnID { get; set; }

        void SetDataTypeProperties(DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage);
    }

    public interface IDTSExternalMetadataColumnCollection100
    {
        IDTSExternalMetadataColumn100 New();

        IDTSExternalMetadataColumn100 FindObjectByID(int id);

        void RemoveObjectByID(int id);
    }

    public interface IDTSExternalMetadataColumn100
    {
        int ID { get; }
        string Name { get; set; }
        DataType DataType { get; set; }
        int Length { get; set; }
        int Precision { get; set; }
        int Scale { get; set; }
    }

    public interface IDTSCustomPropertyCollection100
    {
        IDTSCustomProperty100 this[object index] { get; }

        IDTSCustomProperty100 New();

        void RemoveAll();
    }

    public interface IDTSCustomProperty100
    {
        int ID { get; }
        string Name { get; set; }
        object Value { get; set; }
    }

    public interface IDTSBufferManager100
    {
        int FindColumnByLineageID(int hBufferType, int hLineageID);
    }

    /// <summary>
    /// The design-time instance returned by IDTSComponentMetaData100.Instantiate.
    /// </summary>
    public interface CManagedComponentWrapper
    {
        IDTSCustomProperty100 SetComponentProperty(string propertyName, object value);
    }

    /// <summary>
    /// Component metadata a host creates. Every object made through its collections gets the next
    /// id of the component (an output column's LineageID is its ID). A runtime connection's
    /// ConnectionManager is its ConnectionManagerID looked up in Connections.
    /// </summary>
    public sealed class ComponentMetaData100 : IDTSComponentMetaData100
    {
        private int _lastId;

        public ComponentMetaData100()
        {
            RuntimeConnectionCollection = new RuntimeConnectionCollection(() => new RuntimeConnection(this));
            OutputCollection = new OutputCollection(() => new Output(this));
            CustomPropertyCollection = new CustomPropertyCollection(() => new CustomProperty(this));
        }

        public string Name { get; set; } = "";
        public Connections Connections { get; set; }
        public IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection { get; }
        public IDTSOutputCollection100 OutputCollection { get; }
        public IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }

        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            // Only subComponent and description are written, to the console. informationCode,
            // helpFile and helpContext are ignored, and fireAgain keeps its incoming value. SSIS
            // instead raises the OnInformation event to the package's handlers.
            Console.WriteLine("Information: " + subComponent + ": " + description);
        }

        public CManagedComponentWrapper Instantiate()
        {
            return new ManagedComponentWrapper(this);
        }

        internal int NextId()
        {
            return ++_lastId;
        }
    }

    internal sealed class ManagedComponentWrapper : CManagedComponentWrapper
    {
        private readonly IDTSComponentMetaData100 _metaData;

        internal ManagedComponentWrapper(IDTSComponentMetaData100 metaData)
        {
            _metaData = metaData;
        }

        public IDTSCustomProperty100 SetComponentProperty(string propertyName, object value)
        {
            // The value goes straight into the custom property without reaching the component. In
            // SSIS the wrapper passes the call to the component's SetComponentProperty, which may
            // check or reject the value.
            var property = _metaData.CustomPropertyCollection[propertyName];
            property.Value = value;
            return property;
        }
    }

    internal abstract class MetaDataObject
    {
        protected MetaDataObject(ComponentMetaData100 owner)
        {
            Owner = owner;
            ID = owner.NextId();
        }

        internal ComponentMetaData100 Owner { get; }
        public int ID { get; }
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Items by position (int) or by name (string), or by ID.
    /// </summary>
    internal abstract class MetaDataCollection<TPublic, TItem> : IEnumerable where TItem : MetaDataObject, TPublic
    {
        private readonly List<TItem> _items = new List<TItem>();
        private readonly Func<TItem> _create;

        protected MetaDataCollection(Func<TItem> create)
        {
            _create = create;
        }

        public int Count => _items.Count;

        public TPublic this[object index]
        {
            get
            {
                if (index is int position)
                {
                    return _items[position];
                }
                var name = index as string;
                var item = _items.Find(i => i.Name == name);
                if (item == null)
                {
                    throw new ArgumentException("The element " + index + " cannot be found in the collection.");
                }
                return item;
            }
        }

        public TPublic New()
        {
            var item = _create();
            _items.Add(item);
            return item;
        }

        public TPublic FindObjectByID(int id)
        {
            return ById(id);
        }

        public void RemoveObjectByID(int id)
        {
            _items.Remove(ById(id));
        }

        public void RemoveAll()
        {
            _items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        private TItem ById(int id)
        {
            var item = _items.Find(i => i.ID == id);
            if (item == null)
            {
                throw new ArgumentException("No element with ID " + id + " is in the collection.");
            }
            return item;
        }
    }

    internal sealed class RuntimeConnectionCollection : MetaDataCollection<IDTSRuntimeConnection100, RuntimeConnection>, IDTSRuntimeConnectionCollection100
    {
        internal RuntimeConnectionCollection(Func<RuntimeConnection> create) : base(create)
        {
        }
    }

    internal sealed class RuntimeConnection : MetaDataObject, IDTSRuntimeConnection100
    {
        internal RuntimeConnection(ComponentMetaData100 owner) : base(owner)
        {
        }

        public string ConnectionManagerID { get; set; } = "";

        public IDTSConnectionManager100 ConnectionManager
        {
            get
            {
                var connections = Owner.Connections;
                if (connections == null || string.IsNullOrEmpty(ConnectionManagerID) || !connections.Contains(ConnectionManagerID))
                {
                    return null;
                }
                return connections[ConnectionManagerID];
            }
        }
    }

    internal sealed class OutputCollection : MetaDataCollection<IDTSOutput100, Output>, IDTSOutputCollection100
    {
        internal OutputCollection(Func<Output> create) : base(create)
        {
        }
    }

    /// <summary>
    /// Buffer is the buffer type id the BufferManager uses for this output.
    /// </summary>
    internal sealed class Output : MetaDataObject, IDTSOutput100
    {
        internal Output(ComponentMetaData100 owner) : base(owner)
        {
            // Buffer is drawn from the same per-component counter when the output is created, so
            // it is fixed and never equals an ID. In SSIS the data flow engine assigns buffer
            // types for execution.
            Buffer = owner.NextId();
            OutputColumnCollection = new OutputColumnCollection(() => new OutputColumn(owner));
            ExternalMetadataColumnCollection = new ExternalMetadataColumnCollection(() => new ExternalMetadataColumn(owner));
        }

        public int Buffer { get; }
        public IDTSOutputColumnCollection100 OutputColumnCollection { get; }
        public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get; }
    }

    internal sealed class OutputColumnCollection : MetaDataCollection<IDTSOutputColumn100, OutputColumn>, IDTSOutputColumnCollection100
    {
        internal OutputColumnCollection(Func<OutputColumn> create) : base(create)
        {
        }
    }

    internal sealed class OutputColumn : MetaDataObject, IDTSOutputColumn100
    {
        internal OutputColumn(ComponentMetaData100 owner) : base(owner)
        {
        }

        public int LineageID => ID;
        public DataType DataType { get; private set; }
        public int Length { get; private set; }
        public int Precision { get; private set; }
        public int Scale { get; private set; }
        public int CodePage { get; private set; }
        public int ExternalMetadataColumnID { get; set; }

        public void SetDataTypeProperties(DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
        {
            // Any combination is stored as given. SSIS checks the combination and fails on invalid
            // ones, for example a DT_WSTR column with a nonzero code page.
            DataType = eDataType;
            Length = lLength;
            Precision = lPrecision;
            Scale = lScale;
            CodePage = lCodePage;
        }
    }

    internal sealed class ExternalMetadataColumnCollection : MetaDataCollection<IDTSExternalMetadataColumn100, ExternalMetadataColumn>, IDTSExternalMetadataColumnCollection100
    {
        internal ExternalMetadataColumnCollection(Func<ExternalMetadataColumn> create) : base(create)
        {
        }
    }

    internal sealed class ExternalMetadataColumn : MetaDataObject, IDTSExternalMetadataColumn100
    {
        internal ExternalMetadataColumn(ComponentMetaData100 owner) : base(owner)
        {
        }

        public DataType DataType { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
    }

    internal sealed class CustomPropertyCollection : MetaDataCollection<IDTSCustomProperty100, CustomProperty>, IDTSCustomPropertyCollection100
    {
        internal CustomPropertyCollection(Func<CustomProperty> create) : base(create)
        {
        }
    }

    internal sealed class CustomProperty : MetaDataObject, IDTSCustomProperty100
    {
        internal CustomProperty(ComponentMetaData100 owner) : base(owner)
        {
        }

        public object Value { get; set; }
    }
}
