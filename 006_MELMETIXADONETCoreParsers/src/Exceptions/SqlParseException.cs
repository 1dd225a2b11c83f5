using System;

namespace MELMETIX.ADONET.Core.Exceptions
{
    /// <summary>
    /// Thrown for SQL text the parser does not accept.
    /// </summary>
    public class SqlParseException : Exception
    {
        public SqlParseException(string message) : base(message)
        {
        }
    }
}
