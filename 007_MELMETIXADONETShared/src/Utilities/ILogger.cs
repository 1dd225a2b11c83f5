using System;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools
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
