/*
 * Severity of a report, from Info up to Fatal.
 */
namespace MELMETIX.ADONET.Shared.Telemetry
{
    public enum ExceptionLevel
    {
        Info,
        Warning,
        Error,
        Fatal
    }
}
