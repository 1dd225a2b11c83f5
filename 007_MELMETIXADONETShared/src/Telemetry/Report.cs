/*
 * Data contract for one telemetry report sent through ITelemetryService.Log: the product and its
 * versions, when it happened, its severity, an identifying GUID and the exception chain as a
 * ReportException. Only members marked DataMember are serialized.
 */
using System;
using System.Runtime.Serialization;

namespace MELMETIX.ADONET.Shared.Telemetry
{
    [DataContract]
    public class Report
    {
        [DataMember]
        public DataServiceType ProductId { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public ExceptionLevel ExceptionLevel { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public Guid UniqueGuid { get; set; }

        [DataMember]
        public string MelmetixBuild { get; set; }

        [DataMember]
        public string MelmetixSerialNumber { get; set; }

        [DataMember]
        public string MelmetixType { get; set; }

        [DataMember]
        public string MelmetixVersion { get; set; }

        [DataMember]
        public ReportException Exception { get; set; }
    }
}
