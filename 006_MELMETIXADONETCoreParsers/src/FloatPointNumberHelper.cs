/*
 * Rewrites number text that uses any decimal and grouping separators into invariant-culture form,
 * then parses it as double, decimal or float. The three typed TryParse methods all call
 * OptimizeString, which does the following in order: splits off an exponent after the last 'e' or
 * 'E', strips a leading minus sign, decides which non-digit character is the decimal separator,
 * turns it into '.', deletes the other separators, and rebuilds the exponent with
 * IntegerParser.ParseLong. Because the sign was stripped, each caller negates the parsed value
 * itself. TryParseDecimalOld runs the same scan inline for a double, with a simpler separator
 * rule.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace MELMETIX.ADONET.Core.Parsers
{
    /// <summary>
    /// Class for parsing a floating-point number
    /// </summary>
    public class FloatPointNumberHelper
    {
        /// <summary>
        /// Separator choice here uses only occurrence counts and digitGroupingSymbol. If there is a
        /// single separator kind that equals digitGroupingSymbol, it is deleted. If it is any other
        /// kind and occurs once, it becomes '.'. If it is any other kind and occurs more than once,
        /// it is left unchanged. With several kinds, the rule is the same as OptimizeString's
        /// branch for an empty delimiter.
        /// </summary>
        public static bool TryParseDecimalOld(string floatString, string delimiter, string digitGroupingSymbol, out double resultValue)
        {
            Dictionary<char, int> deli = new Dictionary<char, int>();
            char lD = '\0';
            bool hD = false;
            bool neg = false;
            bool first = true;
            // Only the last 'e' or 'E' splits off the exponent, and this happens before the scan,
            // so the letter is never counted as a separator.
            int eposition = floatString.ToLower().LastIndexOf("e", StringComparison.Ordinal);
            string exponent = String.Empty;
            if (eposition != -1)
            {
                exponent = floatString.Substring(eposition + 1);
                floatString = floatString.Substring(0, eposition);
            }
            string modified = floatString;
            foreach (char t in floatString)
            {
                if (t < '0' || t > '9')
                {
                    if (t == '-')
                    {
                        if (!neg)
                        {
                            if (first)
                            {
                                modified = modified.Replace("-", String.Empty);
                                neg = true;
                            }
                        }
                    }
                    else
                    {
                        if (!deli.ContainsKey(t))
                        {
                            hD = true;
                            deli.Add(t, 0);
                        }

                        deli[t]++;

                        lD = t;
                    }
                }
                else
                {
                    first = false;
                }
            }

            if (hD)
            {
                if (deli.Count == 1)
                {
                    KeyValuePair<char, int> d = deli.First();
                    if (d.Value > 1)
                    {
                        if ((digitGroupingSymbol != null) && (string.Equals(digitGroupingSymbol, d.Key.ToString())))
                            modified = modified.Replace(d.Key.ToString(), String.Empty);
                    }
                    else
                    {
                        if ((digitGroupingSymbol != null) && (string.Equals(digitGroupingSymbol, d.Key.ToString())))
                            modified = modified.Replace(d.Key.ToString(), String.Empty);
                        else
                            modified = modified.Replace(d.Key, '.');
                    }
                }
                else
                {
                    int ld = deli[lD];
                    deli.Remove(lD);
                    foreach (KeyValuePair<char, int> k in deli)
                    {
                        modified = modified.Replace(k.Key.ToString(), String.Empty);
                    }

                    if (ld > 1 || lD.ToString().Equals(digitGroupingSymbol))
                    {
                        modified = modified.Replace(lD.ToString(), String.Empty);
                    }
                    else
                    {
                        modified = modified.Replace(lD, '.');
                    }
                }
            }

            if (!string.IsNullOrEmpty(exponent))
            {
                long exponentL = IntegerParser.ParseLong(exponent);
                modified += "E" + exponentL;
            }

            // NumberStyles.Float accepts a leading sign, a decimal point, an exponent and outer
            // whitespace, but no thousands separators, so grouping characters must already be
            // gone.
            bool result = double.TryParse(modified, NumberStyles.Float, CultureInfo.InvariantCulture, out resultValue);
            if (neg)
            {
                resultValue = resultValue*-1;
            }
            return result;
        }

        public static bool TryParseDouble(string floatString, string delimiter, string digitGroupingSymbol,
            out double resultValue)
        {
            bool isNeg;
            string optString = OptimizeString(floatString, delimiter, digitGroupingSymbol, out isNeg);
            // On failure TryParse sets resultValue to 0 and returns false, and the sign step below
            // still runs.
            bool result = double.TryParse(optString, NumberStyles.Float, CultureInfo.InvariantCulture, out resultValue);
            if (isNeg)
            {
                // The sign is restored here because OptimizeString removed the leading minus
                // before parsing.
                resultValue = resultValue * -1;
            }
            return result;
        }

        /// <summary>
        /// Same steps as TryParseDouble, with decimal as the target type.
        /// </summary>
        public static bool TryParseDecimal(string floatString, string delimiter, string digitGroupingSymbol,
            out decimal resultValue)
        {
            bool isNeg;
            string optString = OptimizeString(floatString, delimiter, digitGroupingSymbol, out isNeg);
            bool result = decimal.TryParse(optString, NumberStyles.Float, CultureInfo.InvariantCulture,
                out resultValue);
            if (isNeg)
            {
                resultValue = resultValue * -1;
            }
            return result;
        }

        /// <summary>
        /// Same steps as TryParseDouble, with float as the target type.
        /// </summary>
        public static bool TryParseFloat(string floatString, string delimiter, string digitGroupingSymbol,
            out float resultValue)
        {
            bool isNeg;
            string optString = OptimizeString(floatString, delimiter, digitGroupingSymbol, out isNeg);
            bool result = float.TryParse(optString, NumberStyles.Float, CultureInfo.InvariantCulture, out resultValue);
            if (isNeg)
            {
                resultValue = resultValue * -1;
            }
            return result;
        }

        /// <summary>
        /// Cleans the text for the typed TryParse methods, reports the stripped minus through
        /// isNegative, and returns the rewritten string for an invariant-culture parse.
        /// </summary>
        private static string OptimizeString(string floatString, string delimiter, string digitGroupingSymbol,
            out bool isNegative)
        {
            Dictionary<char, int> deli = new Dictionary<char, int>();
            char lD = '\0';
            bool hD = false;
            isNegative = false;
            bool first = true;
            // Everything after the last 'e' or 'E' is treated as the exponent and removed from the
            // mantissa before the scan.
            int eposition = floatString.ToLower().LastIndexOf("e", StringComparison.Ordinal);
            string exponent = String.Empty;
            if (eposition != -1)
            {
                exponent = floatString.Substring(eposition + 1);
                floatString = floatString.Substring(0, eposition);
            }
            string modified = floatString;
            foreach (char t in floatString)
            {
                if (t < '0' || t > '9')
                {
                    // A minus counts as the sign only while first is still true, that is before
                    // any digit. Replace then deletes every '-' from the text, and the caller
                    // negates the parsed value.
                    if (t == '-')
                    {
                        if (!isNegative)
                        {
                            if (first)
                            {
                                modified = modified.Replace("-", String.Empty);
                                isNegative = true;
                            }
                        }
                    }
                    else
                    {
                        // Every other non-digit, including a space, '+' or a letter, is counted
                        // per character. lD ends as the last such character in the mantissa.
                        if (!deli.ContainsKey(t))
                        {
                            hD = true;
                            deli.Add(t, 0);
                        }

                        deli[t]++;

                        lD = t;
                    }
                }
                else
                {
                    first = false;
                }
            }

            if (hD)
            {
                // With one separator kind, every occurrence is deleted if it equals
                // digitGroupingSymbol. If it occurs exactly once, it is deleted when a different
                // delimiter is given, and otherwise becomes '.'. For example, "3,5" with delimiter
                // "," gives "3.5", and "1.000" with delimiter "," gives "1000".
                if (deli.Count == 1)
                {
                    KeyValuePair<char, int> d = deli.First();
                    string groupingS = d.Key.ToString();
                    if ((digitGroupingSymbol != null) && (string.Equals(digitGroupingSymbol, groupingS)))
                        modified = modified.Replace(groupingS, String.Empty);
                    if (d.Value == 1)
                    {
                        if ((delimiter != null) && (!string.Equals(delimiter, groupingS)))
                            modified = modified.Replace(groupingS, String.Empty);
                        else
                            modified = modified.Replace(d.Key, '.');
                    }
                }
                else
                {
                    // With several kinds and no delimiter, the last separator seen is the decimal
                    // point and every other kind is deleted. That last separator is also deleted
                    // if it occurs more than once or equals digitGroupingSymbol. For example,
                    // "1.234,5" gives "1234.5".
                    if (String.IsNullOrEmpty(delimiter))
                    {
                        int ld = deli[lD];
                        deli.Remove(lD);
                        foreach (KeyValuePair<char, int> k in deli)
                        {
                            modified = modified.Replace(k.Key.ToString(), String.Empty);
                        }

                        if (ld > 1 || lD.ToString().Equals(digitGroupingSymbol))
                        {
                            modified = modified.Replace(lD.ToString(), String.Empty);
                        }
                        else
                        {
                            modified = modified.Replace(lD, '.');
                        }
                    }
                    else
                    {
                        // Only the first character of delimiter is looked up among the counted
                        // separators.
                        char delimiterc = delimiter[0];
                        // If the delimiter occurs, every other kind is deleted and its last
                        // occurrence becomes the decimal point. If it does not occur, every
                        // separator is deleted and the number has no fractional part.
                        if (deli.ContainsKey(delimiterc))
                        {
                            int ld = deli[delimiterc];
                            deli.Remove(delimiterc);
                            foreach (KeyValuePair<char, int> k in deli)
                            {
                                modified = modified.Replace(k.Key.ToString(), String.Empty);
                            }

                            if (ld > 1)
                            {
                                // This computes where the last delimiter will sit once the ld - 1
                                // earlier delimiter characters are removed. For example, "1,2,34"
                                // with delimiter "," has last index 3 and ld 2, so the position is
                                // 2, and "1234" becomes "12.34".
                                int dotPosition = modified.LastIndexOf(delimiterc) - ld + 1;
                                modified = modified.Replace(delimiter, String.Empty);
                                modified = modified.Insert(dotPosition, ".");
                            }
                            else
                            {
                                modified = modified.Replace(delimiterc, '.');
                            }
                        }
                        else
                        {
                            foreach (KeyValuePair<char, int> k in deli)
                            {
                                modified = modified.Replace(k.Key.ToString(), String.Empty);
                            }
                        }
                    }
                }
            }

            // ParseLong skips any non-digit except a '-' before its first digit, so "e+05" becomes
            // "E5" and "e-3" becomes "E-3". An empty exponent, as from a trailing 'e', adds
            // nothing.
            if (!string.IsNullOrEmpty(exponent))
            {
                long exponentL = IntegerParser.ParseLong(exponent);
                modified += "E" + exponentL;
            }

            return modified;
        }
    }
}
