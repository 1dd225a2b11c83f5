/*
 * Reports the current user's name, SID, network domain and host name. Each helper logs any failure
 * through the given BaseLogger and returns a fallback value. GetCurrentSid combines the name and
 * domain helpers with DirectorySearcher. It looks the account up in the domain, or on the local
 * machine when no domain is known or the domain search throws.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Threading;
using MELMETIX.ADONET.Shared.Utilities;

namespace MELMETIX.ADONET.Shared.Helpers
{
    public class IdentityHelper
    {
        public static string GetCurrentIdentityName<T>(BaseLogger<T> LOG)
        {
            try
            {
                return WindowsIdentity.GetCurrent().Name;
            }
            catch (Exception ex)
            {
                // The exception is passed as the message with no exception argument, so
                // BaseLogger.Error writes it with its version prefix but does not send it to
                // telemetry.
                LOG.Error(ex);
                // Falls back to the name of the principal attached to the current thread.
                return Thread.CurrentPrincipal.Identity.Name;
            }
        }

        public static string GetCurrentIdentitySid<T>(BaseLogger<T> LOG)
        {
            try
            {
                // Value is the SID in its string form, such as S-1-5-...; a failure yields an
                // empty string, not null.
                return WindowsIdentity.GetCurrent().User.Value;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                return string.Empty;
            }
        }

        public static string GetCurrentDomainName<T>(BaseLogger<T> LOG)
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                return string.Empty;
            }
        }

        public static string GetCurrentHostName<T>(BaseLogger<T> LOG)
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().HostName;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The name passed in is the identity name without its domain prefix, matched exactly.
        /// Domain lookup failures retry against the local machine, and any other failure
        /// gives an empty string after logging at Info level.
        /// </summary>
        public static string GetCurrentSid<T>(BaseLogger<T> LOG)
        {
            try
            {
                var accountName = GetCurrentIdentityName(LOG).Split('\\').Last();
                var domainName = GetCurrentDomainName(LOG);
                UserPrincipal[] userPrincipals;

                // An empty domain name sends the search straight to the local machine's accounts.
                if (!string.IsNullOrEmpty(domainName))
                {
                    try
                    {
                        userPrincipals =
                            DirectorySearcher<UserPrincipal>.FindEntries(accountName,
                                domainName, ContextType.Domain);
                    }
                    catch (Exception)
                    {
                        // Any exception from the domain search leads to this machine search, not
                        // only an unreachable domain; if this search also throws, the outer catch
                        // returns an empty string.
                        userPrincipals =
                            DirectorySearcher<UserPrincipal>.FindEntries(accountName, null, ContextType.Machine);
                    }
                }
                else
                {
                    userPrincipals =
                        DirectorySearcher<UserPrincipal>.FindEntries(accountName, null, ContextType.Machine);
                }

                if (userPrincipals.Any())
                {
                    // The name is matched exactly, so at most one account comes back.
                    using (var userPrincipal = userPrincipals.First())
                        return userPrincipal.Sid.ToString();
                }
            }
            catch (Exception ex)
            {
                LOG.Info(ex);
            }

            return string.Empty;
        }
    }
}
