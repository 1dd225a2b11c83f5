/*
 * Answers whether the BIAAX license module is enabled on an ANTserver, asking an
 * AntServerConnector built from the address delegate at call time and caching the answer for the
 * life of the instance. Because the connector's TryGetLicenseModuleEnabled returns the enabled
 * flag itself, only a true answer is ever cached. A disabled module or a not-found reply leaves
 * the cache empty, so the next call asks the server again. An exception is written to the console,
 * passed back as errorMessage and reported as false.
 */
using System;

namespace MELMETIX.AX7.Core.Data.AntServer
{
    public class AntServerAx7LicenseValidator
    {
        private readonly Func<string> _antServerAddressProvider;
        private readonly object _antServerLicenseValidatorLock;
        /// <summary>
        /// Null means no answer has been cached yet; once set, it is never cleared, so a later
        /// change on the server is not seen by this instance.
        /// </summary>
        private bool? _ax7LicenseEnabled;

        private const string BIAAX_LICENSE_MODULE_NAME = "BIAAX";

        public AntServerAx7LicenseValidator(Func<string> antServerAddressProvider)
        {
            _antServerAddressProvider = antServerAddressProvider;
            _antServerLicenseValidatorLock = new object();
        }

        public bool Ax7LicenseEnabled(out string errorMessage)
        {
            errorMessage = null;

            try
            {
                if (!_ax7LicenseEnabled.HasValue)
                {
                    lock (_antServerLicenseValidatorLock)
                    {
                        var tempLicenseEnabled = default(bool);
                        // The value is tested again inside the lock so that callers who waited on
                        // the lock reuse the answer stored by the first caller instead of querying
                        // again.
                        if (!_ax7LicenseEnabled.HasValue
                            && new AntServerConnector(_antServerAddressProvider())
                                .TryGetLicenseModuleEnabled(BIAAX_LICENSE_MODULE_NAME, out tempLicenseEnabled))
                        {
                            _ax7LicenseEnabled = tempLicenseEnabled;
                        }
                    }
                }

                return _ax7LicenseEnabled.HasValue && _ax7LicenseEnabled.Value;
            }
            catch (Exception ex)
            {
                // The address delegate is called again here only to build the log text.
                Console.WriteLine("Unable to detect license information at ANTserver: " + (_antServerAddressProvider == null ? "null" : _antServerAddressProvider()) + ". " + ex.Message);
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
