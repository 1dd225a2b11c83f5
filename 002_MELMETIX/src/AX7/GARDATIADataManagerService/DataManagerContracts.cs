/*
 * Describes the wire format of getData, getTableColumns and getTables. Each request puts a
 * CallContext in the SOAP header and its parameters in the body, and each response returns its
 * result as a single string. The getData body is a select-clause tree of From, Fields, Where,
 * Order and Limit parts plus seven valid-time strings. No DataMember sets Order, so
 * DataContractSerializer writes members alphabetically; renaming a property therefore changes both
 * its element name and its position in the message.
 */
namespace MELMETIX.AX7.GARDATIADataManagerService {
    // Data contracts, message contracts and client of the GARDATIADataManagerService (the service
    // interface is in DataManagerProxy.cs); only the members this library uses.

    [System.Runtime.Serialization.DataContractAttribute(Name="CallContext", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
    public partial class CallContext {
        
        /// <summary>
        /// With no Name on the DataMember, the property name becomes the element name; the provider
        /// fills it from the Company setting on each getData call.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Company { get; set; }
        
        /// <summary>
        /// A null value is still written, as an element marked nil, because EmitDefaultValue is
        /// left at true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PartitionKey { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
    public partial class Fault {
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerSelectClauseDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerSelectClauseDP {
        
        /// <summary>
        /// Requested fields travel as Fields.Field[], each entry holding one name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerFieldsDP Fields { get; set; }
        
        /// <summary>
        /// Tables sit two levels down, at From.From.Table[].
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerFromDP From { get; set; }
        
        /// <summary>
        /// Limit and Offset are ints, so both are always sent, as 0 when not set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerLimitDP Limit { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerOrderDP Order { get; set; }
        
        /// <summary>
        /// The seven valid-time strings pass through as text; this contract checks neither their
        /// format nor how they relate to ValidTimeStateQueryType.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateAsOfDate { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateAsOfDateTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateDateRangeFrom { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateDateRangeTo { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateDateTimeRangeFrom { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateDateTimeRangeTo { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidTimeStateQueryType { get; set; }
        
        /// <summary>
        /// Conditions travel as Where.Criteria[], in array order.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerWhereDP Where { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerFromDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerFromDP {
        
        /// <summary>
        /// Has the same name as the outer property, which is why a table is reached as
        /// selectClause.From.From.Table[i].
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerTablesDP From { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerTablesDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerTablesDP {
        
        /// <summary>
        /// An array, so a query can name several tables; they are serialized in the order given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerTableDP[] Table { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerTableDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerTableDP {
        
        /// <summary>
        /// The database name travels in its own element, apart from the table name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatabaseName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TableName { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerFieldsDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerFieldsDP {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerFieldDP[] Field { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerFieldDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerFieldDP {
        
        /// <summary>
        /// Each field carries only a name string, with no alias or type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerWhereDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerWhereDP {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerCriteriaDP[] Criteria { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerCriteriaDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerCriteriaDP {
        
        /// <summary>
        /// A bool, so it is always sent, as false when not set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Braces { get; set; }
        
        /// <summary>
        /// LeftClause, Operator and RightClause are free text; the contract does not limit the
        /// operator to a fixed set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftClause { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Operator { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightClause { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerOrderDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerOrderDP {
        
        /// <summary>
        /// Order terms sit at Order.Order.OrderTerm[], the same doubled wrapper as From.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerOrderTermsDP Order { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerOrderTermsDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerOrderTermsDP {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GARDATIADataManagerOrderTermDP[] OrderTerm { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerOrderTermDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerOrderTermDP {
        
        /// <summary>
        /// The sort direction is a string, not an enum, so any text passes through to the service.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OrderType { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TermName { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="GARDATIADataManagerLimitDP", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public partial class GARDATIADataManagerLimitDP {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Limit { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Offset { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GARDATIADataManagerServicegetDataRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2011/01/services", IsWrapped=true)]
    public partial class getData {
        
        /// <summary>
        /// MessageHeader puts the CallContext in the SOAP header rather than the wrapped body, so
        /// company and partition travel separately from the query.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Name="CallContext", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        public CallContext callContext;
        
        /// <summary>
        /// As the only body member, Order=0 just fixes its place inside the request wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", Order=0)]
        public GARDATIADataManagerSelectClauseDP selectClause;
        
        public getData() {
        }
        
        /// <summary>
        /// The provider calls this constructor with a new CallContext and the mapped select clause
        /// on every request.
        /// </summary>
        public getData(CallContext callContext, GARDATIADataManagerSelectClauseDP selectClause) {
            this.callContext = callContext;
            this.selectClause = selectClause;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GARDATIADataManagerServicegetDataResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2011/01/services", IsWrapped=true)]
    public partial class getDataResponse {
        
        /// <summary>
        /// The whole result is one string, which the provider passes unchanged into
        /// Ax7DataServiceResponse.Data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", Order=0)]
        public string result;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GARDATIADataManagerServicegetTableColumnsRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2011/01/services", IsWrapped=true)]
    public partial class getTableColumns {
        
        [System.ServiceModel.MessageHeaderAttribute(Name="CallContext", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        public CallContext callContext;
        
        /// <summary>
        /// getTableColumns takes only a table name in its body, under the same CallContext header.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", Order=0)]
        public string tableName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GARDATIADataManagerServicegetTableColumnsResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2011/01/services", IsWrapped=true)]
    public partial class getTableColumnsResponse {
        
        /// <summary>
        /// Column details also come back as one string for the caller to parse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", Order=0)]
        public string result;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GARDATIADataManagerServicegetTablesRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2011/01/services", IsWrapped=true)]
    public partial class getTables {
        
        /// <summary>
        /// getTables has no body member, so the header alone makes up the request.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Name="CallContext", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        public CallContext callContext;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GARDATIADataManagerServicegetTablesResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2011/01/services", IsWrapped=true)]
    public partial class getTablesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", Order=0)]
        public string result;
    }

    public partial class GARDATIADataManagerServiceClient : System.ServiceModel.ClientBase<GARDATIADataManagerService> {
        
        /// <summary>
        /// Binding and endpoint address are both passed in, so no endpoint is read from a
        /// configuration file.
        /// </summary>
        public GARDATIADataManagerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
    }
}
