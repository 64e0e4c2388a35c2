/*
 * Turns numbers into price strings. FormatWhite groups the digits in threes with spaces and puts
 * any minus sign in front. Format and FormatMax3Symbols shorten values to K, M or B: each picks a
 * divisor from the value's size and passes the quotient to its private helper. The helper then
 * chooses how many decimals to show from the quotient's integer part.
 */
using System;
using UnityEngine;

namespace Pirates.Utilities
{
    public static class PriceFormat
    {
        /// <summary>
        /// A negative value is made positive first, so the sign is written once in front of the
        /// grouped digits. For example, -1500 gives "-1 500".
        /// </summary>
        public static string FormatWhite(this int val)
        {
            string numberSign = string.Empty;
            if (val < 0)
            {
                val = Mathf.Abs(val);
                numberSign = "-";
            }
            // Spaces in a custom format are literal, so unused leading # positions still write
            // their spaces: 1234567 becomes "   1 234 567" before the trim.
            var number = val.ToString("### ### ### ##0");
            return string.Format("{0}{1}", numberSign, number.TrimStart(' '));
        }

        public static string FormatWhite(this long val)
        {
            
            string numberSign = string.Empty;
            if (val < 0)
            {
                // Works like the int overload, with enough groups in the pattern for every digit
                // of a long.
                val = val*-1;
                numberSign = "-";
            }
            var number = val.ToString("### ### ### ### ### ### ##0");
            return string.Format("{0}{1}", numberSign, number.TrimStart(' '));
        }

        /// <summary>
        /// The thresholds keep the quotient between 1 and 999: 2500000 gives 2.5 and "2.5M", and
        /// 45600 gives "45.6K". Values under 1000, including zero and negatives, fall through to a
        /// plain ToString.
        /// </summary>
        public static string Format(decimal value)
        {
            if (value >= 1000000000)
            {
                return FormatDigitNumber(value / 1000000000) + "B";
            }
            if (value >= 1000000)
            {
                return FormatDigitNumber(value / 1000000) + "M";
            }
            if (value >= 1000)
            {
                return FormatDigitNumber(value / 1000) + "K";
            }
            return value.ToString();
        }

        /// <summary>
        /// Shows two decimals below 10, one below 100 and none below 1000, using the current
        /// culture's separator. A quotient of 1000 or more yields an empty string.
        /// </summary>
        static private string FormatDigitNumber(decimal value)
        {
            int intValue = (int)value;
            if (intValue < 10)
            {
                return value.ToString("#.##");
            }
            if (intValue < 100)
            {
                return value.ToString("##.#");
            }
            if (intValue < 1000)
            {
                return intValue.ToString();
            }
            return string.Empty;
        }


        /// <summary>
        /// Moves to the next unit one digit earlier than Format, so the quotient may be below 1 and
        /// the text stays about three digits long. For example, 340 gives 0.34 and "0.3K", and
        /// 12345678 gives "12.3M".
        /// </summary>
        public static string FormatMax3Symbols(decimal value)
        {
            if (value >= 100000000)
            {
                return FormatDigitNumberMax3Symbols(value / 1000000000) + "B";
            }
            if (value >= 100000)
            {
                return FormatDigitNumberMax3Symbols(value / 1000000) + "M";
            }
            if (value >= 100)
            {
                return FormatDigitNumberMax3Symbols(value / 1000) + "K";
            }

            return value.ToString();
        }

        static private string FormatDigitNumberMax3Symbols(decimal value)
        {
            int intValue = (int)value;
            if (intValue < 10)
            {
                return value.ToString("0.#");
            }
            if (intValue < 100)
            {
                // A new NumberFormatInfo has invariant defaults, so this branch always uses '.' as
                // the decimal separator, unlike the current-culture branch above.
                return value.ToString("#0.#", new System.Globalization.NumberFormatInfo());
            }
            if (intValue < 1000)
            {
                return intValue.ToString();
            }
            return string.Empty;
        }
    }
}
