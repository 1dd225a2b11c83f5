/*
 * Reads string values from a registry key in both the 64-bit and 32-bit views, and writes values
 * under SOFTWARE in HKEY_LOCAL_MACHINE.
 */
using Microsoft.Win32;
using MELMETIX.ADONET.Shared.Extensions;

namespace MELMETIX.ADONET.Shared.Providers
{
    internal class RegistryDataProvider
    {
        public RegistryDataProvider(RegistryHive registryHive = RegistryHive.LocalMachine)
        {
            RegistryHive = registryHive;
        }

        public RegistryHive RegistryHive { get; }

        public string Read(string keyName, string valueName)
        {
            // Both views are read on every call. The 64-bit value wins unless it is null or
            // whitespace; otherwise the 32-bit value is returned as is, possibly null.
            var key = ReadFromRegistry(keyName, valueName, RegistryHive, RegistryView.Registry64);
            var key32 = ReadFromRegistry(keyName, valueName, RegistryHive, RegistryView.Registry32);
            if (!string.IsNullOrWhiteSpace(key))
                return key;
            return key32;
        }

        public void Write(string manufacturer, string productName, string key, string value)
        {
            // Writes go to LocalMachine and do not use the RegistryHive property, creating
            // SOFTWARE\manufacturer\productName as needed.
            using (var softwareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", true))
            using (var manufacturerKey = softwareKey.CreateIfNullAndReturnIt(manufacturer))
            using (var productKey = manufacturerKey.CreateIfNullAndReturnIt(productName))
                productKey.SetValue(key, value);
        }

        private string ReadFromRegistry(string keyName, string valueName, RegistryHive registryHive,
            RegistryView registryView)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            using (var subKey = baseKey.OpenSubKey(keyName))
            {
                // A missing key leaves subKey null and a missing value makes GetValue return null,
                // and both return null; other value types are converted with ToString.
                if (subKey?.GetValue(valueName) != null)
                    return subKey.GetValue(valueName).ToString();
                return null;
            }
        }
    }
}
