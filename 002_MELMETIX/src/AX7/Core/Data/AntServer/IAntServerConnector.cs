/*
 * Contract for looking up a group's license options and whether its module is enabled, each
 * returned through an out parameter with a bool result.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace MELMETIX.AX7.Core.Data.AntServer
{
    using MELMETIX.ADONET.Core.Exceptions;

    public interface IAntServerConnector
    {
        bool TryGetLicenseOptions(string groupName, out LicenseOption[] licenseOptions);
        bool TryGetLicenseModuleEnabled(string groupName, out bool moduleEnabled);
    }
}
