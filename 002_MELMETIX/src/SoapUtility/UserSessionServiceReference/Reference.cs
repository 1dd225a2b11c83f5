namespace SoapUtility.UserSessionServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Timezone", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public enum Timezone {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS1200INTERNATIONALDATELINEWEST = 24,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS1100COORDINATEDUNIVERSALTIME = 99,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS1100MIDWAYISLAND_SAMOA = 65,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS1000HAWAII = 39,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0900ALASKA = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0800PACIFICTIME = 58,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0800TIJUANA_BAJACALIFORNIA = 59,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0700ARIZONA = 75,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0700MOUNTAINTIME = 47,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0700CHIHUAHUA_LAPAZ_MAZATLAN = 48,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0600CENTRALAMERICA = 15,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0600CENTRALTIME = 21,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0600GUADALAJARA_MEXICOCITY = 22,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0600SASKATCHEWAN = 11,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0500BOGOTA_LIMA_QUITO_RIOBRANCO = 63,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0500EASTERNTIME = 29,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0500INDIANA = 74,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0400ASUNCION = 95,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0400ATLANTICTIME = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0400LAPAZ = 64,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0400MANAUS = 17,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0400SANTIAGO = 57,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0430CARACAS = 85,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0330NEWFOUNDLAND = 54,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0300_SALVADOR = 87,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0300BRASILIA = 28,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0300BUENOSAIRES = 86,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0300BUENOSAIRES_GEORGETOWN = 62,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0300GREENLAND = 36,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0300MONTEVIDEO = 83,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0200MIDATLANTIC = 45,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0100AZORES = 10,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTMINUS0100CAPEVERDIS = 12,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMT_CASABLANCA = 93,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMT_CASABLANCA_MONTROVIA_REYKJAVIK = 37,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMT_COORDINATEDUNIVERSALTIME = 89,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMT_DUBLIN_EDINBURGH_LISBON_LONDON = 35,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMT_PLUS0300KALININGRAD_MINSK = 90,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0100_AMSTERDAM_BERLIN_BERN_ROME = 79,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0100BELGRADE_BRATISLAVA_BUDAPEST = 18,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0100BRUSSELS_COPENHAGEN_MADRID = 60,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0100SARAJEVO_SKOPJE_WARSAW_ZAGREB = 19,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0100TRIPOLI = 101,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0100WESTCENTRALAFRICA = 78,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200_DAMASCUS = 96,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200AMMAN = 43,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200ATHENS_BUCHAREST_ISTANBUL = 38,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200BEIRUT = 46,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200MINSK = 27,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200CAIRO = 30,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200HARARE_PRETORIA = 68,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200HELSINKI_KYIV_RIGA_VILNIUS = 33,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200ISTANBUL = 98,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200JERUSALEM = 42,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0200WINDHOEK = 51,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0300BAGHDAD = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0300KUWAIT_RIYADH = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0300MOSCOW_STPETERSBURG_VOLGOGRAD = 61,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0300NAIROBI = 25,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0300TBILISI = 34,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0330TEHRAN = 41,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0400ABUDHABI_MUSCAT = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0400BAKU = 9,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0400IZHEVSK_SAMARA = 104,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0400CAUCASUSSTANDARDTIME = 84,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0400PORTLOUIS = 92,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0400YEREVAN = 13,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0430KABUL = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0500EKATERINBURG = 31,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0500ISLAMABAD_KARACHI = 94,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0500ISLAMABAD_KARACHI_TASHKENT = 80,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0530CHENNAI_KOLKATA_MUMBAI = 40,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0530SRIJAYAWARDENEPURA = 69,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0545KATHMANDU = 52,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0600ALMATY_NOVOSIBIRSK = 50,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0600ASTANA_DHAKA = 16,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0600DHAKA = 88,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0600MAGADAN = 91,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0630_YANGON = 49,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0700_BANGKOK_HANOI_JAKARTA = 66,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0700KRASNOYARSK = 56,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0800_ULAANBAATAR = 97,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0800BEIJING_CHONGQING_HONGKONG = 23,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0800IRKUTSK_ULAANBATAAR = 55,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0800KUALALUMPUR_SINGAPORE = 67,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0800PERTH = 77,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0800TAIPEI = 70,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0900OSAKA_SAPPORO_TOKYO = 72,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0900SEOUL = 44,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0900YAKUTSK = 82,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0930ADELAIDE = 14,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS0930DARWIN = 7,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1000BRISBANE = 26,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1000CANBERRA_MELBOURNE_SYDNEY = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1000GUAM_PORTMORESBY = 81,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1000HOBART = 71,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1000VLADIVOSTOK = 76,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1100CHOKURDAKH = 102,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1100MAGADAN_SOLOMONIS = 20,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1200ANADYR_PETRO_KAMCHATSKY = 103,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1200AUCKLAND_WELLINGTON = 53,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1200COORDINATEDUNIVERSALTIME = 100,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1200FIJI_KAMCHATKA_MARSHALLIS = 32,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GMTPLUS1300NUKU_ALOFA = 73,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2011/01/services", ConfigurationName="UserSessionServiceReference.UserSessionService")]
    public interface UserSessionService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/ApplyTimeZone" +
            "", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/ApplyTimeZoneRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        ApplyTimeZoneResponse ApplyTimeZone(ApplyTimeZone request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/ApplyTimeZone" +
            "", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/ApplyTimeZoneRespo" +
            "nse")]
        System.Threading.Tasks.Task<ApplyTimeZoneResponse> ApplyTimeZoneAsync(ApplyTimeZone request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetAccessRigh" +
            "ts", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetAccessRightsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        GetAccessRightsResponse GetAccessRights(GetAccessRights request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetAccessRigh" +
            "ts", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetAccessRightsResp" +
            "onse")]
        System.Threading.Tasks.Task<GetAccessRightsResponse> GetAccessRightsAsync(GetAccessRights request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartitionKe" +
            "y", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartitionKeyResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        GetPartitionKeyResponse GetPartitionKey(GetPartitionKey request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartitionKe" +
            "y", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartitionKeyResp" +
            "onse")]
        System.Threading.Tasks.Task<GetPartitionKeyResponse> GetPartitionKeyAsync(GetPartitionKey request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartitionKe" +
            "ysForUser", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartition" +
            "KeysForUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        GetPartitionKeysForUserResponse GetPartitionKeysForUser(GetPartitionKeysForUser request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartitionKe" +
            "ysForUser", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetPartition" +
            "KeysForUserResponse")]
        System.Threading.Tasks.Task<GetPartitionKeysForUserResponse> GetPartitionKeysForUserAsync(GetPartitionKeysForUser request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetUserSessio" +
            "nInfo", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetUserSessionInfo" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        GetUserSessionInfoResponse GetUserSessionInfo(GetUserSessionInfo request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetUserSessio" +
            "nInfo", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/GetUserSessionInfo" +
            "Response")]
        System.Threading.Tasks.Task<GetUserSessionInfoResponse> GetUserSessionInfoAsync(GetUserSessionInfo request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/IsSinglePart" +
            "itionSystem", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/IsSinglePa" +
            "rtitionSystemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        IsSinglePartitionSystemResponse IsSinglePartitionSystem(IsSinglePartitionSystem request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/IsSinglePart" +
            "itionSystem", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/IsSinglePa" +
            "rtitionSystemResponse")]
        System.Threading.Tasks.Task<IsSinglePartitionSystemResponse> IsSinglePartitionSystemAsync(IsSinglePartitionSystem request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/RemoveTimeZon" +
            "e", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/RemoveTimeZoneResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoapUtility.UserSessionServiceReference.Fault), Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        RemoveTimeZoneResponse RemoveTimeZone(RemoveTimeZone request);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/RemoveTimeZon" +
            "e", ReplyAction="http://schemas.microsoft.com/dynamics/2011/01/services/UserSessionService/RemoveTimeZoneResp" +
            "onse")]
        System.Threading.Tasks.Task<RemoveTimeZoneResponse> RemoveTimeZoneAsync(RemoveTimeZone request);
    }
}
