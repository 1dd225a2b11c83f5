/*
 * Carries an error flag and its text, starting with no error. SetError with only text marks the
 * object as an error.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class ErrorObject
    {
        public bool IsError { get; set; }

        public string ErrorText { get; set; }

        public ErrorObject()
        {
            IsError = false;
            ErrorText = null;
        }

        public void SetError(bool isError, string errorText)
        {
            IsError = isError;
            ErrorText = errorText;
        }

        public void SetError(string errorText)
        {
            SetError(true, errorText);
        }
    }
}
