/*
 * Carries an error flag and message. It starts with no error, and the one-argument SetError marks
 * an error with the given text.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class ErrorObject
    {
        public bool IsError { get; set; }

        public string ErrorText { get; set; }

        public ErrorObject()
        {
            this.IsError = false;
            this.ErrorText = null;
        }

        public void SetError(bool isError, string errorText)
        {
            this.IsError = isError;
            this.ErrorText = errorText;
        }

        public void SetError(string errorText)
        {
            this.SetError(true, errorText);
        }
    }
}
