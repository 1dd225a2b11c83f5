namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors
{

    public class SQLQueryProcessor
    {
        /// <summary>
        /// Method that removes braces from the input string
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>Modified input string</returns>
        public static string TrimBrackets(string value)
        {
            // Removes every leading '[' and trailing ']', so "[[Name]]" becomes "Name"; null stays
            // null.
            return value?.TrimStart('[').TrimEnd(']');
        }

        /// <summary>
        /// Method that ensures that the input string has braces
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>Modified input string</returns>
        public static string EnsureBrackets(string value)
        {
            // Trimming first keeps a bracketed name from being wrapped twice: "[Name]" and "Name"
            // both give "[Name]". Null gives "[]".
            value = TrimBrackets(value);
            value = EncloseWithBrackets(value);
            return value;
        }

        /// <summary>
        /// Method that encloses input string with brackets
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>Produced output string</returns>
        public static string EncloseWithBrackets(string value)
        {
            return "[" + value + "]";
        }

        /// <summary>
        /// Method that ensures that the input string has qoutes
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>Modified input string</returns>
        public static string EnsureQuotes(object value)
        {
            switch (value)
            {
                // ReSharper disable once RedundantCaseLabel
                case string _:
                case System.DateTime _:
                    // Text that already starts with a quote comes back unchanged; otherwise it is
                    // wrapped, so abc becomes 'abc'. Other types go through ToString unquoted.
                    if (value.ToString().StartsWith("'"))
                    {
                        return value.ToString();
                    }

                    return $"'{value}'";
            }

            return value.ToString();
        }
    }
}
