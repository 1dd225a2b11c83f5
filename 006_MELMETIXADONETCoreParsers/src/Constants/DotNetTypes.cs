using System;

namespace MELMETIX.ADONET.Core.Constants
{
    /// <summary>
    /// The column types the data services deliver; compared by reference with Type values.
    /// </summary>
    public static class DotNetTypes
    {
        public static readonly Type INT = typeof(int);
        public static readonly Type LONG = typeof(long);
        public static readonly Type DOUBLE = typeof(double);
        public static readonly Type DATE_TIME = typeof(DateTime);
        public static readonly Type STRING = typeof(string);
        public static readonly Type BOOL = typeof(bool);
    }
}
