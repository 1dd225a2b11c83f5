namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    #pragma warning disable 1591

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", ConfigurationName="D365BCDataManagerService.MelmetixService_Port")]
    public interface MelmetixService_Port
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:Columns", ReplyAction="*")]
        [XmlSerializerFormat(SupportFaults=true)]
        Columns_Result Columns(Columns request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:Columns", ReplyAction="*")]
        System.Threading.Tasks.Task<Columns_Result> ColumnsAsync(Columns request);
        
        [XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:Data", ReplyAction="*")]
        Data_Result Data(Data request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:Data", ReplyAction="*")]
        System.Threading.Tasks.Task<Data_Result> DataAsync(Data request);
        
        [XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:TableData", ReplyAction="*")]
        TableData_Result TableData(TableData request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:TableData", ReplyAction="*")]
        System.Threading.Tasks.Task<TableData_Result> TableDataAsync(TableData request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:Tables", ReplyAction="*")]
        [XmlSerializerFormat(SupportFaults=true)]
        Tables_Result Tables(Tables request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/MelmetixService:Tables", ReplyAction="*")]
        System.Threading.Tasks.Task<Tables_Result> TablesAsync(Tables request);
    }

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(WrapperName="Columns", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class Columns
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public string tableName;
        
        public Columns()
        {
        }
        
        public Columns(string tableName)
        {
            this.tableName = tableName;
        }
    }
    
    [MessageContractAttribute(WrapperName="Columns_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class Columns_Result
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public string return_value;
        
        public Columns_Result()
        {
        }
        
        public Columns_Result(string return_value)
        {
            this.return_value = return_value;
        }
    }
    
    [MessageContractAttribute(WrapperName="Data", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class Data
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public string tableName;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=1)]
        [XmlElementAttribute("columns")]
        public string[] columns;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=2)]
        public int start;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=3)]
        public int limit;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=4)]
        [XmlElementAttribute("filters")]
        public string[] filters;
        
        public Data()
        {
        }
        
        public Data(string tableName, string[] columns, int start, int limit, string[] filters)
        {
            this.tableName = tableName;
            this.columns = columns;
            this.start = start;
            this.limit = limit;
            this.filters = filters;
        }
    }
    
    [MessageContractAttribute(WrapperName="Data_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class Data_Result
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public string return_value;
        
        public Data_Result()
        {
        }
        
        public Data_Result(string return_value)
        {
            this.return_value = return_value;
        }
    }
    
    [MessageContractAttribute(WrapperName="TableData", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class TableData
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public int tableID;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=1)]
        [XmlElementAttribute("columnids")]
        public int[] columnids;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=2)]
        public int start;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=3)]
        public int limit;
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=4)]
        [XmlElementAttribute("filters")]
        public string[] filters;
        
        public TableData()
        {
        }
        
        public TableData(int tableID, int[] columnids, int start, int limit, string[] filters)
        {
            this.tableID = tableID;
            this.columnids = columnids;
            this.start = start;
            this.limit = limit;
            this.filters = filters;
        }
    }
    
    [MessageContractAttribute(WrapperName="TableData_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class TableData_Result
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public string return_value;
        
        public TableData_Result()
        {
        }
        
        public TableData_Result(string return_value)
        {
            this.return_value = return_value;
        }
    }
    
    [MessageContractAttribute(WrapperName="Tables", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class Tables
    {
        public Tables()
        {
        }
    }
    
    [MessageContractAttribute(WrapperName="Tables_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", IsWrapped=true)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public partial class Tables_Result
    {
        
        [MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/MelmetixService", Order=0)]
        public string return_value;
        
        public Tables_Result()
        {
        }
        
        public Tables_Result(string return_value)
        {
            this.return_value = return_value;
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
#pragma warning restore 1591

    public partial class MelmetixService_PortClient : System.ServiceModel.ClientBase<MelmetixService_Port>, MelmetixService_Port
    {
        
    public MelmetixService_PortClient()
        {
        }
        
        public MelmetixService_PortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public MelmetixService_PortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public MelmetixService_PortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public MelmetixService_PortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Columns_Result MelmetixService_Port.Columns(Columns request)
        {
            return base.Channel.Columns(request);
        }
        
        public string Columns(string tableName)
        {
            Columns inValue = new Columns();
            inValue.tableName = tableName;
            Columns_Result retVal = ((MelmetixService_Port)(this)).Columns(inValue);
            return retVal.return_value;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Columns_Result> MelmetixService_Port.ColumnsAsync(Columns request)
        {
            return base.Channel.ColumnsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Columns_Result> ColumnsAsync(string tableName)
        {
            Columns inValue = new Columns();
            inValue.tableName = tableName;
            return ((MelmetixService_Port)(this)).ColumnsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Data_Result MelmetixService_Port.Data(Data request)
        {
            return base.Channel.Data(request);
        }
        
        public string Data(string tableName, string[] columns, int start, int limit, string[] filters)
        {
            Data inValue = new Data();
            inValue.tableName = tableName;
            inValue.columns = columns;
            inValue.start = start;
            inValue.limit = limit;
            inValue.filters = filters;
            Data_Result retVal = ((MelmetixService_Port)(this)).Data(inValue);
            return retVal.return_value;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Data_Result> MelmetixService_Port.DataAsync(Data request)
        {
            return base.Channel.DataAsync(request);
        }
        
        public System.Threading.Tasks.Task<Data_Result> DataAsync(string tableName, string[] columns, int start, int limit, string[] filters)
        {
            Data inValue = new Data();
            inValue.tableName = tableName;
            inValue.columns = columns;
            inValue.start = start;
            inValue.limit = limit;
            inValue.filters = filters;
            return ((MelmetixService_Port)(this)).DataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TableData_Result MelmetixService_Port.TableData(TableData request)
        {
            return base.Channel.TableData(request);
        }
        
        public string TableData(int tableID, int[] columnids, int start, int limit, string[] filters)
        {
            TableData inValue = new TableData();
            inValue.tableID = tableID;
            inValue.columnids = columnids;
            inValue.start = start;
            inValue.limit = limit;
            inValue.filters = filters;
            TableData_Result retVal = ((MelmetixService_Port)(this)).TableData(inValue);
            return retVal.return_value;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<TableData_Result> MelmetixService_Port.TableDataAsync(TableData request)
        {
            return base.Channel.TableDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<TableData_Result> TableDataAsync(int tableID, int[] columnids, int start, int limit, string[] filters)
        {
            TableData inValue = new TableData();
            inValue.tableID = tableID;
            inValue.columnids = columnids;
            inValue.start = start;
            inValue.limit = limit;
            inValue.filters = filters;
            return ((MelmetixService_Port)(this)).TableDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Tables_Result MelmetixService_Port.Tables(Tables request)
        {
            return base.Channel.Tables(request);
        }
        
        public string Tables()
        {
            Tables inValue = new Tables();
            Tables_Result retVal = ((MelmetixService_Port)(this)).Tables(inValue);
            return retVal.return_value;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Tables_Result> MelmetixService_Port.TablesAsync(Tables request)
        {
            return base.Channel.TablesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Tables_Result> TablesAsync()
        {
            Tables inValue = new Tables();
            return ((MelmetixService_Port)(this)).TablesAsync(inValue);
        }
    }
}
