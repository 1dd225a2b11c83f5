/*
 * Contract for reading the license options of a group, as AntServerConnector implements it over
 * HTTP.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.ANTServer
{
    public interface IAntServerConnector
    {
        bool TryGetLicenseOptions(string groupName, out LicenseOption[] licenseOptions);
        bool TryGetLicenseModuleEnabled(string groupName, out bool moduleEnabled);
    }
}
