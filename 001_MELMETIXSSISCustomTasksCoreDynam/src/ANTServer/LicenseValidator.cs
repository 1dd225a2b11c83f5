/*
 * Decides whether the license module BIANAV is enabled by asking an ANTserver through a new
 * AntServerConnector built from the address provider. The answer is cached in a nullable field
 * behind double-checked locking, so requests are sent one at a time. The field is set only when
 * TryGetLicenseModuleEnabled returns true, so only a positive answer is ever cached, and a
 * negative one is requested again on the next call. Any exception is logged, its message is
 * returned through errorMessage, and the method returns false.
 */
using System;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.ANTServer
{
    public class LicenseValidator
    {
        private readonly Func<string> _antServerAddressProvider;
        private readonly object _antServerLicenseValidatorLock;
        private const string BIAAX_LICENSE_MODULE_NAME = "BIANAV";
        private bool? navLicenseEnabled;



        public LicenseValidator(Func<string> antServerAddressProvider)
        {
            _antServerAddressProvider = antServerAddressProvider;
            _antServerLicenseValidatorLock = new object();
        }
        public bool LicenseEnabled(out string errorMessage)
        {
            errorMessage = null;
            try
            {
                if (!navLicenseEnabled.HasValue)
                {
                    lock (_antServerLicenseValidatorLock)
                    {
                        if (!navLicenseEnabled.HasValue)
                        {
                            var antServerConnector = new AntServerConnector(_antServerAddressProvider.Invoke());
                            if (antServerConnector.TryGetLicenseModuleEnabled(BIAAX_LICENSE_MODULE_NAME, out var licenseEnabled))
                            {
                                navLicenseEnabled = licenseEnabled;
                            }
                        }
                    }
                }

                return navLicenseEnabled.HasValue && navLicenseEnabled.Value;
            }
            catch (Exception exc)
            {
                Console.WriteLine(
                    $"Unable to detect license information at ANTserver: {(_antServerAddressProvider == null ? "null" : _antServerAddressProvider())}. {exc.Message}");
                errorMessage = exc.Message;
                return false;
            }
        }
    }
}
