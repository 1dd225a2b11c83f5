/*
 * Reports the outcome of a connection attempt as a success flag. On failure it also keeps the
 * exception type and the messages of the exception and its inner exceptions.
 */
using System;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class D365ConnectionStatus
    {
        public bool IsSuccess { get; set; }

        public Type ExceptionType { get; private set; }

        public string ExceptionDetails { get; private set; }

        public D365ConnectionStatus()
        {
            IsSuccess = true;
        }

        public D365ConnectionStatus(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public D365ConnectionStatus(Exception e)
        {
            IsSuccess = false;
            SetExceptionDetails(e);
        }

        public void SetExceptionDetails(Exception exception)
        {
            ExceptionType = exception?.GetType();
            ExceptionDetails = ParseExceptionDetails(exception);
        }

        /// <summary>
        /// Joins the messages of the exception and each inner exception, outermost first, one per
        /// line, e.g. outer A wrapping B gives A, a newline, then B. The flag only keeps a newline
        /// from going before the first message. A null exception gives an empty string.
        /// </summary>
        private string ParseExceptionDetails(Exception exception)
        {
            Exception eCopy = exception;
            string result = string.Empty;
            bool first = false;
            while (eCopy != null)
            {
                if (first)
                {
                    result += Environment.NewLine;
                }
                else
                {
                    first = true;
                }
                result += eCopy.Message;
                eCopy = eCopy.InnerException;
            }
            return result;
        }

        public bool HasExceptionDetails()
        {
            // True only when the details contain at least one non-whitespace character;
            // IsNullOrWhiteSpace alone already covers empty text.
            return !string.IsNullOrEmpty(ExceptionDetails) && !string.IsNullOrWhiteSpace(ExceptionDetails);
        }
    }
}
