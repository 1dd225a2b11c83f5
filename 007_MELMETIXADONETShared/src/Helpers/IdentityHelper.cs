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
        /// <summary>
        /// Falls back to the thread principal's name if the Windows identity cannot be read; the
        /// error is logged.
        /// </summary>
        public static string GetCurrentIdentityName<T>(BaseLogger<T> LOG)
        {
            try
            {
                return WindowsIdentity.GetCurrent().Name;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                return Thread.CurrentPrincipal.Identity.Name;
            }
        }

        public static string GetCurrentIdentitySid<T>(BaseLogger<T> LOG)
        {
            try
            {
                return WindowsIdentity.GetCurrent().User.Value;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                // This fallback returns the thread principal's name, not a SID.
                return Thread.CurrentPrincipal.Identity.Name;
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
        /// The name passed in is the full identity name, often with a domain prefix, wrapped in
        /// wildcards. Domain lookup failures retry against the local machine, and any other failure
        /// gives an empty string after logging at Info level.
        /// </summary>
        public static string GetCurrentSid<T>(BaseLogger<T> LOG)
        {
            try
            {
                var accountName = GetCurrentIdentityName(LOG);
                var domainName = GetCurrentDomainName(LOG);
                UserPrincipal[] userPrincipals;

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
                    // With wildcard matching, the first hit is returned even if several accounts
                    // match.
                    return userPrincipals.First().Sid.ToString();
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
