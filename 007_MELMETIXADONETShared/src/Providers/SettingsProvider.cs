/*
 * Gathers facts about an installed ANTserver service, plus the logger's registry switches, for
 * telemetry reports. The service folder comes from its ImagePath in the registry, and the base
 * folder comes from LocalSettings.xml in that folder. The build number and license fields are read
 * from Settings\Settings.xml and license.xml under the base folder. Each file-backed value is
 * cached in a static field only once it reads as non-empty, so failed reads are retried on the
 * next call. The three logger switches are read from the registry on every call and default to
 * true.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace MELMETIX.ADONET.Shared.Providers
{
    public static class SettingsProvider
    {
        /// <summary>
        /// Created once when the class is initialised, so every report from this process carries
        /// the same id.
        /// </summary>
        private static readonly Guid SessionId = Guid.NewGuid();

        private static string _antServerSettingsBuildNumber;
        private static string _antServerLicenseVersion;
        private static string _antServerLicenseType;
        private static string _antServerLicenseSerialNumber;

        internal static Guid GetSessionId()
        {
            return SessionId;
        }

        /// <summary>
        /// Prefers the build part of ANTServer.exe's product version, e.g. 7 for 3.1.7.0. It falls
        /// back to the build attribute in Settings.xml when the folder or exe is missing or the
        /// build part is 0.
        /// </summary>
        public static string GetAntServerSettingsBuildNumberFromExe()
        {
            var serverFolder = GetAntServerDir();
            var antServerExe = Path.Combine(serverFolder, "ANTServer.exe");
            if (string.IsNullOrEmpty(serverFolder) || !File.Exists(antServerExe))
                return GetAntServerSettingsBuildNumber();
            var productBuildPart = FileVersionInfo.GetVersionInfo(antServerExe).ProductBuildPart;
            if (productBuildPart == 0)
                return GetAntServerSettingsBuildNumber();
            return productBuildPart.ToString();
        }

        public static string GetAntServerLicenseSerialNumber()
        {
            // Only a non-empty cached value short-circuits; an empty or failed read goes back to
            // license.xml on every call.
            if (!string.IsNullOrEmpty(_antServerLicenseSerialNumber))
                return _antServerLicenseSerialNumber;
            var serverFolder = GetAntServerBaseDir();
            if (string.IsNullOrEmpty(serverFolder))
                return string.Empty;
            var licensePath = Path.Combine(serverFolder, "license.xml");
            try
            {
                var xmlDocument = new XmlDocument();
                // A missing file, invalid XML or a missing serialnumber node throws and is
                // swallowed, leaving the field unchanged, so null can be returned.
                xmlDocument.Load(licensePath);
                _antServerLicenseSerialNumber =
                    xmlDocument.SelectSingleNode("/license/licenseversion/signed-block/serialnumber").InnerText;
            }
            catch
            {
                // ignored
            }

            return _antServerLicenseSerialNumber;
        }

        public static string GetAntServerLicenseType()
        {
            if (!string.IsNullOrEmpty(_antServerLicenseType))
                return _antServerLicenseType;
            var serverFolder = GetAntServerBaseDir();
            // Returns the empty base folder itself, which is the same empty string the sibling
            // methods return.
            if (string.IsNullOrEmpty(serverFolder))
                return serverFolder;
            var licensePath = Path.Combine(serverFolder, "license.xml");
            try
            {
                var svrSettings = new XmlDocument();
                svrSettings.Load(licensePath);
                _antServerLicenseType = svrSettings.SelectSingleNode("/license/licenseversion/signed-block/type").InnerText;
            }
            catch (Exception)
            {
                // ignored
            }

            return _antServerLicenseType;
        }

        public static string GetAntServerLicenseVersion()
        {
            if (!string.IsNullOrEmpty(_antServerLicenseVersion))
                return _antServerLicenseVersion;
            var serverFolder = GetAntServerBaseDir();
            if (string.IsNullOrEmpty(serverFolder))
                return string.Empty;
            var licensePath = Path.Combine(serverFolder, "license.xml");
            try
            {
                var svrSettings = new XmlDocument();
                svrSettings.Load(licensePath);
                _antServerLicenseVersion = svrSettings.SelectSingleNode("/license/licenseversion/signed-block/version")
                    .InnerText;
            }
            catch (Exception)
            {
                // Unlike the other license readers, a failure here returns an empty string instead
                // of the unset field.
                return string.Empty;
            }

            return _antServerLicenseVersion;
        }

        public static string GetAntServerSettingsBuildNumber()
        {
            if (!string.IsNullOrEmpty(_antServerSettingsBuildNumber))
                return _antServerSettingsBuildNumber;
            var serverFolder = GetAntServerBaseDir();
            if (string.IsNullOrEmpty(serverFolder))
                return string.Empty;
            var settingsPath = Path.Combine(serverFolder, "Settings", "Settings.xml");
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(settingsPath);
                // Selecting @build yields the attribute node, so Value is its text; a missing
                // attribute makes the node null, and the exception is caught.
                _antServerSettingsBuildNumber = xmlDocument.SelectSingleNode("/settings/@build").Value;
            }
            catch (Exception)
            {
                // ignored
            }

            return _antServerSettingsBuildNumber;
        }

        public static string GetAntServerDir()
        {
            var imagePathWow64 = string.Empty;
            var imagePath = string.Empty;

            // The 64-bit view is read first and preferred; the 32-bit view is read as well and
            // used only when the 64-bit ImagePath is empty or whitespace.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var serviceKey64 = baseKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\ANTserver"))
            {
                if (serviceKey64 != null)
                {
                    imagePathWow64 = serviceKey64.GetValue("ImagePath").ToString();
                }
            }

            using (var baseKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var serviceKey32 = baseKey32.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\ANTserver"))
            {
                if (serviceKey32 != null)
                {
                    imagePath = serviceKey32.GetValue("ImagePath").ToString();
                }
            }

            // Cuts at the last backslash and then trims quotes, so "C:\Svc\ANTServer.exe" becomes
            // "C:\Svc and then C:\Svc.
            if (!string.IsNullOrWhiteSpace(imagePathWow64))
                return imagePathWow64.Substring(0, imagePathWow64.LastIndexOf(@"\", StringComparison.Ordinal))
                    .Trim('"');

            if (!string.IsNullOrEmpty(imagePath))
                return imagePath.Substring(0, imagePath.LastIndexOf(@"\", StringComparison.Ordinal)).Trim('"');

            return string.Empty;
        }

        public static string GetAntServerBaseDir()
        {
            var localSettings = new XmlDocument();
            try
            {
                // When GetAntServerDir returns empty, Path.Combine yields just LocalSettings.xml,
                // which File.Exists resolves against the process's current directory.
                var localSettingsPath = Path.Combine(GetAntServerDir(), "LocalSettings.xml");
                if (!File.Exists(localSettingsPath))
                    return string.Empty;

                localSettings.Load(localSettingsPath);
                // A missing basedir node or path attribute makes SelectSingleNode return null, and
                // the resulting exception gives an empty string.
                return localSettings.SelectSingleNode("/localsettings/basedir/@path").Value;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string GetProductVersion()
        {
            // Version of the assembly that holds this code, not of the application hosting it.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static bool LoggerSendUsageStatisticsToTelemetry()
        {
            return GetRegistryValueOrDefault(Constants.Registry.Keys.MelmetixInMemoryDataDrivers,
                Constants.Registry.Values.LoggerTelemetrySendUsageStatistics);
        }

        public static bool LoggerShowMessages()
        {
            return GetRegistryValueOrDefault(Constants.Registry.Keys.MelmetixInMemoryDataDrivers,
                Constants.Registry.Values.LoggerShowMessages);
        }

        public static bool LoggerTelemetrySendErros()
        {
            return GetRegistryValueOrDefault(Constants.Registry.Keys.MelmetixInMemoryDataDrivers,
                Constants.Registry.Values.LoggerTelemetrySendErrors);
        }

        private static bool GetRegistryValueOrDefault(string key, string value, bool defaultValue = true)
        {
            try
            {
                var provider = new RegistryDataProvider(RegistryHive.LocalMachine);
                var readValue = provider.Read(key, value);
                if (string.IsNullOrEmpty(readValue))
                    return defaultValue;
                // bool.Parse accepts True or false in any case and ignores surrounding spaces;
                // other text such as 1 throws, and the catch returns the default, true.
                return bool.Parse(readValue);
            }
            catch (Exception)
            {
                // ignored
            }

            return defaultValue;
        }
    }
}
