/*
 * Converts digit strings to integers by hand. Each character from '0' to '9' is folded into the
 * running value, any other character is skipped, and a '-' seen before the first digit makes the
 * result negative. The public methods forward to the int or the long loop, and the short and byte
 * results are casts of the int result. No range check is made, and null input throws when its
 * Length is read.
 */
using System;
namespace MELMETIX.ADONET.Core.Parsers
{
    public class IntegerParser
    {
        public static long ParseLong(string inputString)
        {
            return LongParseFast(inputString);
        }

        public static int ParseInt(string inputString)
        {
            return IntParseFast(inputString);
        }

        public static short ParseShort(string inputString)
        {
            return (short)IntParseFast(inputString);
        }

        public static byte ParseByte(string inputString)
        {
            return (byte)IntParseFast(inputString);
        }

        /// <summary>
        /// For example, "-1 2x3" gives -123, "1-2" gives 12 because the minus comes after a digit,
        /// and "" gives 0.
        /// </summary>
        private static Int32 IntParseFast(string value)
        {
            Int32 result = 0;
            int length = value.Length;    
            Boolean neg = false;
        
            Boolean first = true;
            for (Int32 i = 0; i < length; i++)
            {
                Char c = value[i];

                if (c >= 48 && c <= 57) // 0 - 9
                {
                    result = (10 * result) + (c - 48);
                    first = false;
                }
                else if (!neg && c == '-' && first)
                {
                    neg = true;
                }
            }

            return neg ? result * -1 : result;
        }

        /// <summary>
        /// Same loop in 64-bit arithmetic; ParseLong uses it to rebuild exponents for
        /// FloatPointNumberHelper.
        /// </summary>
        private static long LongParseFast(string value)
        {
            Int64 result = 0;
            int length = value.Length;    
            Boolean neg = false;
        
            Boolean first = true;
            for (Int32 i = 0; i < length; i++)
            {
                Char c = value[i];

                if (c >= 48 && c <= 57) // 0 - 9
                {
                    result = (10L * result) + (c - 48);
                    first = false;
                }
                else if (!neg && c == '-' && first)
                {
                    neg = true;
                }
            }

            return neg ? (-result) : result;
        }
    }
}
