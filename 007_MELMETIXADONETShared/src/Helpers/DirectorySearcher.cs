using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace MELMETIX.ADONET.Shared.Helpers
{
    /// <summary>
    /// Finds principals of type T whose SAM account name equals entryName. T must have a public
    /// constructor taking a PrincipalContext.
    /// </summary>
    public static class DirectorySearcher<T> where T : Principal
    {
        public static T[] FindEntries(
            string entryName,
            string domain = null,
            ContextType contextType = ContextType.Domain)
        {
            // A non-empty domain always forces a Domain context, ignoring contextType.
            var pc = !string.IsNullOrEmpty(domain)
                ? new PrincipalContext(ContextType.Domain, domain)
                : new PrincipalContext(contextType);

            using (pc)
            using (var userPrincipal = (T) Activator.CreateInstance(typeof(T), new object[] {pc}))
            {
                userPrincipal.SamAccountName = entryName;
                using (var searcher = new PrincipalSearcher(userPrincipal))
                using (var results = searcher.FindAll())
                    return results.OfType<T>().ToArray();
            }
        }
    }
}
