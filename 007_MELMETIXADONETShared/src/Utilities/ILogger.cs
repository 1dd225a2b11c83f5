/*
 * Logging contract with one method per severity, each taking a message object and an optional
 * exception, plus a driver-use notice and a Dispose(bool) hook.
 */
using System;

namespace MELMETIX.ADONET.Shared.Utilities
{
    public interface ILogger
    {
        void NotifyDriverUsed();
        void Info(object message, Exception exception = null);
        void Warn(object message, Exception exception = null);
        void Debug(object message, Exception exception = null);
        void Fatal(object message, Exception exception = null);
        void Error(object message, Exception exception = null);
        void Dispose(bool disposing);
    }
}
