using MELMETIX.ADONET.Shared.Telemetry;
using MELMETIX.ADONET.Shared.Utilities;

namespace MELMETIX.AX7.Core.Utilities
{
    /// <summary>
    /// Logs under the name of T and reports to telemetry as the Dynamics 365 FO (AX7) driver.
    /// </summary>
    public class AX7Logger<T> : BaseLogger<T>
    {
        public AX7Logger() : base("MELMETIX for Dynamics 365 FO", DataServiceType.AX7)
        {
        }
    }
}
