using System;

namespace Utilities
{
    /// <summary>
    /// Copies of arrays and readable byte counts.
    /// </summary>
    public static class DataExtensions
    {
        private static readonly string[] ByteUnits = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A new array with the same elements.
        /// </summary>
        public static T[] Copy<T>(this T[] array)
        {
            return (T[])array.Clone();
        }

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, e.g. 1536 gives "1.5 KB".
        /// </summary>
        public static string BytesToString(this long bytes)
        {
            double value = Math.Abs((double)bytes);
            int unit = 0;
            while (value >= 1024d && unit < ByteUnits.Length - 1)
            {
                value /= 1024d;
                unit++;
            }
            return (bytes < 0 ? "-" : string.Empty) + Math.Round(value, 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + ByteUnits[unit];
        }

        public static string BytesToString(this uint bytes)
        {
            return BytesToString((long)bytes);
        }
    }
}
