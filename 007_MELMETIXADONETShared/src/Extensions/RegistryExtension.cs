/*
 * Opens a writable subkey by name and creates it when absent, so callers can build a registry path
 * one level at a time.
 */
using System.Security;
using Microsoft.Win32;

namespace MELMETIX.ADONET.Shared.Extensions
{
    public static class RegistryExtension
    {
        public static RegistryKey CreateIfNullAndReturnIt(this RegistryKey reg,string key)
        {
            var retVar = reg.OpenSubKey(key, true);
            if (retVar == null)
            {
                return reg.CreateSubKey(key);
            }

            return retVar;
        }
    }
}
