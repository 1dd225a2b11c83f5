using MELMETIX.ADONET.Shared.Telemetry;
using MELMETIX.ADONET.Shared.Utilities;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Utilities
{
    /// <summary>
    /// Logs under the name of T and reports to telemetry as the Business Central driver.
    /// </summary>
    public class D365BCLogger<T> : BaseLogger<T>
    {
        public D365BCLogger() : base("MELMETIX for Dynamics 365 BC", DataServiceType.D365BC)
        {
        }
    }
}
