using System.Runtime.Serialization;

namespace MELMETIX.ADONET.Shared.Telemetry
{
    /// <summary>
    /// One exception of a chain; the inner exception nests as another report.
    /// </summary>
    [DataContract]
    public class ReportException
    {
        [DataMember]
        public string ExceptionMessage { get; set; }

        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string ExceptionStackTrace { get; set; }

        [DataMember]
        public ReportException InnerReportException { get; set; }
    }
}
