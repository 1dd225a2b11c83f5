using System.ServiceModel;

namespace MELMETIX.ADONET.Shared.Telemetry
{
    /// <summary>
    /// The telemetry endpoint's contract: one report per call, nothing comes back.
    /// </summary>
    [ServiceContract]
    public interface ITelemetryService
    {
        [OperationContract]
        void Log(Report report);
    }
}
