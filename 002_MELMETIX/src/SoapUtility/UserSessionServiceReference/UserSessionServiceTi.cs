namespace SoapUtility.UserSessionServiceReference
{
    using System.Runtime.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessControlledType", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public enum AccessControlledType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MenuItemDisplay = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MenuItemOutput = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MenuItemAction = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebUrlItem = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebActionItem = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebManagedContentItem = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Table = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableField = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessRight", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public enum AccessRight : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoAccess = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        View = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Edit = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Add = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Correction = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InfologType", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
    public enum InfologType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Info = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PreferredCalendar", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public enum PreferredCalendar : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gregorian = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hijri = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UmAlQura = 2,
    }
}
