/*
 * Holds a per-request record cap and two identifier strings for a codeunit web service: a relative
 * path and an urn-style name.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants
{
    class D365BCConstants
    {
        public const int MAX_RECORDS_PER_REQUEST = 1000;
        
        public static string MelmetixCodeUnitServicePath => "Codeunit/MelmetixService";
        public static string MelmetixCodeUnitServiceURMPath => "urn:microsoft-dynamics-schemas/codeunit/MelmetixService";
    }
}
