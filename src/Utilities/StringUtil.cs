/*
 * String helpers for splitting on a multi-character separator, shortening with an ellipsis,
 * cutting text between markers and capitalizing a word.
 */
using System;

namespace Utilities
{
    public static class StringUtil
    {
        public static string[] Split(string strValue, string splitValue)
        {
            // Empty entries are kept, so "a,,b" split on "," gives three parts.
            return strValue.Split(new string[] { splitValue }, StringSplitOptions.None);
        }

        public static string SplitStringByMaxChars(string strValue, int maxChars)
        {
            // The two additions of "..." cancel out. Text is cut only when longer than the given
            // maxChars, keeping that many characters: "Blackbeard" with 5 gives "Black...".
            maxChars += "...".Length;

            if (strValue.Length + "...".Length > maxChars)
            {
                strValue = strValue.Substring(0, maxChars - "...".Length) + "...";
            }
            return strValue;
        }

        public static string SplitStringByStartEnd(string strValue, string start, string end)
        {
            // Keeps the text after the last start marker, then the text before the first end
            // marker: "a[b]c[d]e" with "[" and "]" gives "d". A missing marker leaves the text as
            // it is.
            if (strValue.Contains(start))
            {
                var parts = strValue.Split(new string[] { start }, StringSplitOptions.None);
                strValue = parts[parts.Length - 1];
            }

            if (strValue.Contains(end))
            {
                strValue = strValue.Split(new string[] { end }, StringSplitOptions.None)[0];
            }
            return strValue;
        }

        public static string UppercaseFirstLetter(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= 0)
            {
                return value;
            }
            if (value.Length == 1)
            {
                return value.ToUpper();
            }
            // Everything after the first character is lowercased, so "hELLO" becomes "Hello". Case
            // changes use the current culture.
            return string.Format("{0}{1}", value.Substring(0, 1).ToUpper(), value.Substring(1, value.Length-1).ToLower());
        }
    }
}
