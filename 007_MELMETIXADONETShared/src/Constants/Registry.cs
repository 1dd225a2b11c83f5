/*
 * Holds the registry key path and value names that SettingsProvider reads to decide whether the
 * logger shows messages and sends usage statistics and errors to telemetry.
 */
namespace MELMETIX.ADONET.Shared.Constants
{
    internal class Registry
    {
        internal class Keys
        {
            public const string MelmetixInMemoryDataDrivers =
                @"SOFTWARE\Melmetix\MELMETIX InMemory Data Drivers";
        }

        internal class Values
        {
            public const string LoggerTelemetrySendUsageStatistics =
                "Logger.Telemetry.SendUsageStatistics";


            public const string LoggerTelemetrySendErrors =
                "Logger.Telemetry.SendErrors";

            public const string LoggerShowMessages =
                "Logger.ShowMessages";
        }
    }
}
