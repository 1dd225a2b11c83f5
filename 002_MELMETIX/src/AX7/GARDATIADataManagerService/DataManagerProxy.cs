namespace MELMETIX.AX7.GARDATIADataManagerService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InfologType", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
    public enum InfologType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Info,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", ConfigurationName="GARDATIADataManagerService.GARDATIADataManagerService")]
    public interface GARDATIADataManagerService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getDa" +
            "ta", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getDataResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(MELMETIX.AX7.GARDATIADataManagerService.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/Fault" +
            "", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getDataResponse getData(getData request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getDa" +
            "ta", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getDataResponse" +
            "")]
        System.Threading.Tasks.Task<getDataResponse> getDataAsync(getData request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTa" +
            "bleColumns", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTableC" +
            "olumnsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MELMETIX.AX7.GARDATIADataManagerService.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/Fault" +
            "", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getTableColumnsResponse getTableColumns(getTableColumns request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTa" +
            "bleColumns", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTableC" +
            "olumnsResponse")]
        System.Threading.Tasks.Task<getTableColumnsResponse> getTableColumnsAsync(getTableColumns request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTa" +
            "bles", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTablesResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MELMETIX.AX7.GARDATIADataManagerService.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/Fault" +
            "", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getTablesResponse getTables(getTables request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTa" +
            "bles", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/GARDATIADataManagerService/getTablesResp" +
            "onse")]
        System.Threading.Tasks.Task<getTablesResponse> getTablesAsync(getTables request);
    }
}
