/*
 * Wraps a log4net logger for type T that writes to the Windows event log under this logger's
 * application name, and forwards exceptions and usage notices to a WCF telemetry service. The
 * constructor configures log4net only when it has no appenders yet, builds one channel factory and
 * reads the registry switches once. Every logging method runs inside
 * ExecuteInValidApplicationName. Error, Warn and Fatal given an exception also start a background
 * send, which builds a Report from SettingsProvider and posts it on a new channel.
 * NotifyDriverUsed sends a usage report and clears a flag that Dispose waits on briefly.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MELMETIX.ADONET.Shared.Providers;
using MELMETIX.ADONET.Shared.Telemetry;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using DataServiceType = MELMETIX.ADONET.Shared.Telemetry.DataServiceType;

namespace MELMETIX.ADONET.Shared.Utilities
{
    public abstract class BaseLogger<T> : ILogger
    {
        private readonly string _applicationName;
        /// <summary>
        /// Named after T, so each closed generic type logs under its own logger name.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(typeof(T));
        private readonly DataServiceType _productType;

        /// <summary>
        /// Shared by all sends; each send creates its own channel and then closes or aborts it.
        /// </summary>
        private readonly ChannelFactory<ITelemetryService> _channelFactory;

        /// <summary>
        /// Both switches are read once in the constructor, so a registry change affects only
        /// loggers created afterwards.
        /// </summary>
        private readonly bool _sendUsageStatisticsToTelemetry;
        private readonly bool _telemetrySendErros;

        /// <summary>
        /// True while no usage notice is in flight; NotifyDriverUsed clears it and its continuation
        /// sets it back.
        /// </summary>
        private bool _driverUsedNotified = true;
        private string _entryAssemblyVersion;

        protected BaseLogger(
            string applicationName,
            DataServiceType productType)
        {
            var hierarchy = (Hierarchy) LogManager.GetRepository();
            _applicationName = applicationName;
            _productType = productType;
            var appenders = hierarchy.GetAppenders();

            // An existing configuration, from a config file or an earlier logger, is kept; Setup
            // runs only when the repository has no appenders.
            if (appenders == null || appenders.Length == 0)
                Setup();

            _channelFactory = new ChannelFactory<ITelemetryService>(InitializeBinding(),
                new EndpointAddress("https://telemetry.example/Telemetry/TelemetryService.svc"));

            // Both default to true when the registry value is missing or unreadable.
            _sendUsageStatisticsToTelemetry = SettingsProvider.LoggerSendUsageStatisticsToTelemetry();
            _telemetrySendErros = SettingsProvider.LoggerTelemetrySendErros();
        }

        private object AppendEntryAssemblyVersion(object message)
        {
            if (string.IsNullOrEmpty(_entryAssemblyVersion))
            {
                var res = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                var ver = res.FileVersion;

                _entryAssemblyVersion = ver;
            }

            return $"{_entryAssemblyVersion} {message}";
        }

        public void Info(object message, Exception exception = null)
        {
            // Info and Debug add no version prefix and never send telemetry.
            ExecuteInValidApplicationName(() =>
            {
                if (exception == null)
                    _log.Info(message);
                else
                    _log.Info(message, exception);
            });
        }

        public void Debug(object message, Exception exception = null)
        {
            // The event log appender from Setup filters out anything below Info, so Debug messages
            // reach only other appenders.
            ExecuteInValidApplicationName(() =>
            {
                if (exception == null)
                    _log.Debug(message);
                else
                    _log.Debug(message, exception);
            });
        }

        public void Error(object message, Exception exception = null)
        {
            // The prefix turns the message into a string before it is logged.
            message = AppendEntryAssemblyVersion(message);

            ExecuteInValidApplicationName(() =>
            {
                if (exception == null)
                {
                    _log.Error(message);
                }
                else
                {
                    // Telemetry is queued before the local write, and only when an exception
                    // object is passed; Error(ex) alone just logs.
                    SendExceptionToTelemetryAsync(exception, ExceptionLevel.Error);
                    _log.Error(message, exception);
                }
            });
        }

        public void Warn(object message, Exception exception = null)
        {
            ExecuteInValidApplicationName(() =>
            {
                if (exception == null)
                {
                    _log.Warn(message);
                }
                else
                {
                    SendExceptionToTelemetryAsync(exception, ExceptionLevel.Warning);
                    _log.Warn(message, exception);
                }
            });
        }

        public void Fatal(object message, Exception exception = null)
        {
            message = AppendEntryAssemblyVersion(message);

            // Fatal raises the repository threshold to All for this call and then restores it, so
            // it is written even when Setup switched logging off.
            ExecuteInValidApplicationName(() =>
            {
                var threshold = ((Logger) _log.Logger).Repository.Threshold;
                ((Logger) _log.Logger).Repository.Threshold = Level.All;
                if (exception == null)
                {
                    _log.Fatal(message);
                }
                else
                {
                    SendExceptionToTelemetryAsync(exception, ExceptionLevel.Fatal);
                    _log.Fatal(message, exception);
                }
                ((Logger) _log.Logger).Repository.Threshold = threshold;
            });
        }

        /// <summary>
        /// Runs the action with the event log appender's source name set to this logger's
        /// application name, and restores the previous name in finally even if the action throws.
        /// The swap is made under a lock shared by all loggers, so concurrent calls from loggers
        /// with different names do not see each other's source name.
        /// </summary>
        private void ExecuteInValidApplicationName(Action action)
        {
            // Looked up on each call, so an event log appender added after construction is still
            // used.
            var eventLogAppender = ((Hierarchy) LogManager.GetRepository())
                .GetAppenders()
                .OfType<EventLogAppender>()
                .FirstOrDefault();
            string validApplicationName = "";
            lock (typeof(BaseLogger<>))
            try
            {
                if (eventLogAppender != null)
                {
                    validApplicationName = eventLogAppender.ApplicationName;
                    eventLogAppender.ApplicationName = _applicationName;
                }

                action();
            }
            finally
            {
                if (eventLogAppender != null)
                    eventLogAppender.ApplicationName = validApplicationName;
            }
        }

        private void SendExceptionToTelemetryAsync(Exception exception, ExceptionLevel exceptionLevel)
        {
            // When the registry switch is off nothing is sent; the task is not awaited, so
            // failures are handled only inside SendExceptionToTelemetry.
            if (_telemetrySendErros)
                Task.Factory.StartNew(() => { SendExceptionToTelemetry(exception, exceptionLevel); });
        }

        private void SendExceptionToTelemetry(Exception exception, ExceptionLevel exceptionLevel,
            bool sendTelemetryException = true)
        {
            try
            {
                SendToTelemetry(exception, exceptionLevel);
            }
            catch (Exception ex)
            {
                // A failed send is reported once more, with the send's own exception and the flag
                // false, so a second failure is only logged and the recursion stops there.
                if (sendTelemetryException)
                    SendExceptionToTelemetry(ex, exceptionLevel, false);
                // Uses log4net directly rather than this class's Error, so a telemetry failure
                // cannot start another telemetry send.
                _log.Error(ex);
            }
        }

        private void SendToTelemetry(Exception exception, ExceptionLevel exceptionLevel)
        {
            var proxy = _channelFactory.CreateChannel();
            try
            {
                var report = GenerateReport(exceptionLevel);
                report.Exception = CollectExceptions(exception);
                // Close on success and Abort on failure release the channel; the rethrow lets the
                // caller report the failure.
                proxy.Log(report);
                ((IClientChannel) proxy).Close();
            }
            catch
            {
                ((IClientChannel) proxy).Abort();
                throw;
            }
        }

        /// <summary>
        /// Same as the overload above but takes a prepared ReportException, such as the one
        /// NotifyDriverUsed builds.
        /// </summary>
        private void SendToTelemetry(ReportException exception, ExceptionLevel exceptionLevel)
        {
            var proxy = _channelFactory.CreateChannel();
            try
            {
                var report = GenerateReport(exceptionLevel);
                report.Exception = exception;
                proxy.Log(report);
                ((IClientChannel) proxy).Close();
            }
            catch
            {
                ((IClientChannel) proxy).Abort();
                throw;
            }
        }

        private ReportException CollectExceptions(Exception exception)
        {
            // Null ends the recursion over InnerException; an exception with one inner exception
            // gives a chain of two ReportException objects, the last with a null
            // InnerReportException.
            if (exception == null)
            {
                return null;
            }

            // Single quotes in the message and stack trace become double quotes, so don't becomes
            // don"t.
            return new ReportException()
            {
                ExceptionMessage = exception.Message.Replace("'", "\""),
                ExceptionType = exception.GetType().ToString(),
                ExceptionStackTrace = exception.StackTrace?.Replace("'", "\"") ?? string.Empty,
                InnerReportException = CollectExceptions(exception.InnerException)
            };
        }

        private Report GenerateReport(ExceptionLevel exceptionLevel)
        {
            // Missing ANTserver values are sent as the text NULL through NullIfEmpty, not as null
            // references; the build comes from Settings.xml, not from the exe.
            return new Report
            {
                ProductId = _productType,
                TimeStamp = DateTime.Now,
                ExceptionLevel = exceptionLevel,
                ProductVersion = SettingsProvider.GetProductVersion(),
                UniqueGuid = SettingsProvider.GetSessionId(),
                MelmetixBuild = NullIfEmpty(SettingsProvider.GetAntServerSettingsBuildNumber()),
                MelmetixSerialNumber = NullIfEmpty(SettingsProvider.GetAntServerLicenseSerialNumber()),
                MelmetixType = NullIfEmpty(SettingsProvider.GetAntServerLicenseType()),
                MelmetixVersion = NullIfEmpty(SettingsProvider.GetAntServerLicenseVersion())
            };
        }

        private string NullIfEmpty(string str)
        {
            if (string.IsNullOrEmpty(str))
                return "NULL";
            return str;
        }

        private static BasicHttpBinding InitializeBinding()
        {
            // Used for the open, send and close timeouts.
            TimeSpan tt = new TimeSpan(1, 0, 0);

            // 2147483647 is int.MaxValue, which lifts the size limits on messages, buffers,
            // arrays, strings and name tables; Transport security with no client credentials needs
            // an https endpoint.
            BasicHttpBinding binding = new BasicHttpBinding()
            {
                MaxReceivedMessageSize = 2147483647,
                MaxBufferPoolSize = 2147483647,
                MaxBufferSize = 2147483647,
                ReaderQuotas =
                {
                    MaxArrayLength = 2147483647,
                    MaxBytesPerRead = 4096,
                    MaxStringContentLength = 2147483647,
                    MaxNameTableCharCount = 2147483647,
                    MaxDepth = 32
                },
                CloseTimeout = tt,
                OpenTimeout = tt,
                SendTimeout = tt,
                Security =
                {
                    Mode = BasicHttpSecurityMode.Transport,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                }
            };

            return binding;
        }

        private void Setup()
        {
            var hierarchy = (Hierarchy) LogManager.GetRepository();

            // The root level lets Debug events through; the repository threshold set below then
            // decides whether anything is written at all.
            hierarchy.Root.Level = Level.Debug;
            // Only the event log appender is configured. The threshold becomes All or Off from the
            // Logger.ShowMessages registry value, which defaults to true and so to All.
            BasicConfigurator.Configure(hierarchy, ConfigureEventViewerAppender());
            ((Logger) _log.Logger).Repository.Threshold = SettingsProvider.LoggerShowMessages()
                ? Level.All
                : Level.Off;
        }

        private IAppender ConfigureColoredConsoleAppender()
        {
            var layout = new PatternLayout {ConversionPattern = "[%t] %-5p %c - %m%n"};
            layout.ActivateOptions();

            var appender = new ColoredConsoleAppender();
            appender.AddMapping(new ColoredConsoleAppender.LevelColors
            {
                Level = Level.Error,
                ForeColor = ColoredConsoleAppender.Colors.White,
                BackColor = ColoredConsoleAppender.Colors.Red | ColoredConsoleAppender.Colors.HighIntensity
            });
            appender.AddMapping(new ColoredConsoleAppender.LevelColors
            {
                Level = Level.Warn,
                BackColor = ColoredConsoleAppender.Colors.Yellow
            });
            appender.AddMapping(new ColoredConsoleAppender.LevelColors
            {
                Level = Level.Info,
                BackColor = ColoredConsoleAppender.Colors.White
            });
            appender.AddMapping(new ColoredConsoleAppender.LevelColors
            {
                Level = Level.Debug,
                BackColor = ColoredConsoleAppender.Colors.Green
            });
            appender.Layout = layout;
            appender.ActivateOptions();

            return appender;
        }

        private IAppender ConfigureEventViewerAppender()
        {
            var layout = new PatternLayout
            {
                ConversionPattern = "%date [%thread] %-5level %logger [%property{NDC}] - %message%newline"
            };
            layout.ActivateOptions();

            var appender = new EventLogAppender();
            // Error and Fatal both become Error entries; Debug has no mapping and is dropped by
            // the filter below.
            appender.AddMapping(new EventLogAppender.Level2EventLogEntryType
            {
                Level = Level.Error,
                EventLogEntryType = EventLogEntryType.Error
            });
            appender.AddMapping(new EventLogAppender.Level2EventLogEntryType
            {
                Level = Level.Fatal,
                EventLogEntryType = EventLogEntryType.Error
            });
            appender.AddMapping(new EventLogAppender.Level2EventLogEntryType
            {
                Level = Level.Info,
                EventLogEntryType = EventLogEntryType.Information
            });
            appender.AddMapping(new EventLogAppender.Level2EventLogEntryType
            {
                Level = Level.Warn,
                EventLogEntryType = EventLogEntryType.Warning
            });

            // With only LevelMin set, Info and every level above it pass.
            appender.AddFilter(new log4net.Filter.LevelRangeFilter
            {
                LevelMin = Level.Info
            });
            appender.Layout = layout;
            appender.ActivateOptions();

            return appender;
        }

        public void NotifyDriverUsed()
        {
            if (!_sendUsageStatisticsToTelemetry)
                return;

            // Three empty strings joined by ___ give six underscores as the stack trace text.
            var trace = new[] {string.Empty, string.Empty, string.Empty};
            var reportException = new ReportException()
            {
                ExceptionMessage = _applicationName.Replace("'", "\""),
                ExceptionType = "Driver used",
                ExceptionStackTrace = string.Join("___", trace)
            };

            // Cleared before the task starts, and set back by the continuation whether the send
            // succeeded or failed.
            _driverUsedNotified = false;
            Task.Factory
                .StartNew(() => { ForceSendExceptionToTelemetry(reportException, ExceptionLevel.Info); })
                .ContinueWith(result => { return _driverUsedNotified = true; });
        }

        /// <summary>
        /// Not gated by the error switch: a failed usage send is reported through
        /// SendExceptionToTelemetry, which retries once and then logs.
        /// </summary>
        private void ForceSendExceptionToTelemetry(ReportException exception, ExceptionLevel exceptionLevel)
        {
            try
            {
                SendToTelemetry(exception, exceptionLevel);
            }
            catch (Exception ex)
            {
                SendExceptionToTelemetry(ex, exceptionLevel);
            }
        }

        public void Dispose(bool disposing)
        {
            // Waits one second, once, if a usage notice is still pending; it does not wait for the
            // send to finish.
            if (!_driverUsedNotified)
                Thread.Sleep(1000);
        }
    }
}
