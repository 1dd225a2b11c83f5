/*
 * Gives strings a method form of string.IsNullOrWhiteSpace, true for null, empty or whitespace.
 */
namespace MELMETIX.ADONET.Core.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmptyOrWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
