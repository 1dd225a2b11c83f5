/*
 * Reports the outcome of a connection attempt: success by default, or failure with the exception's
 * type and the messages of its whole inner-exception chain.
 */
using System;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class D365BCConnectionStatus
    {
        public bool IsSuccess { get; set; }

        public Type ExceptionType { get; private set; }

        public string ExceptionDetails { get; private set; }

        public D365BCConnectionStatus()
        {
            IsSuccess = true;
        }

        public D365BCConnectionStatus(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        /// <summary>
        /// Marks failure and records the exception. A null exception leaves the type null and the
        /// details empty.
        /// </summary>
        public D365BCConnectionStatus(Exception e)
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
        /// Walks from the exception through each InnerException, putting a newline between
        /// messages. For example, outer "A" with inner "B" gives "A", a newline, then "B".
        /// </summary>
        private string ParseExceptionDetails(Exception exception)
        {
            Exception e = exception;
            string exceptionDetails = string.Empty;

            bool addLine = false;

            while (e != null)
            {
                if (addLine)
                {
                    exceptionDetails += Environment.NewLine;
                }
                else
                {
                    addLine = true;
                }

                exceptionDetails += e.Message;
                e = e.InnerException;
            }

            return exceptionDetails;
        }

        /// <summary>
        /// True only when the details hold at least one non-whitespace character.
        /// </summary>
        public bool HasExceptionDetails()
        {
            return !string.IsNullOrEmpty(ExceptionDetails) && !string.IsNullOrWhiteSpace(ExceptionDetails);
        }
    }
}
