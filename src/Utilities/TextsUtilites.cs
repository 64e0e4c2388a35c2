/*
 * Text helpers: byte sizes in binary units, removing characters outside an allowed set, cropping,
 * buff values with sign and percent, localizing error tokens, and number and coordinate text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Pirates;
using Pirates.Managers;

namespace Utilities
{
    public static class TextsUtilites
    {
        public static string BytesToString(long byteCount)
        {
            string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            if (byteCount == 0)
            {
                return "0" + suf[0];
            }
            long bytes = Math.Abs(byteCount);
            // place is the floor of the size's log base 1024: 1536 gives place 1 and 1.5, so
            // "1.5KB", and -2048 gives "-2KB". The amount is rounded to one decimal and printed in
            // the current culture.
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double amount = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * amount).ToString() + suf[place];
        }

        public static string SubstrSymbols(string text)
        {
            // Removes every character outside the class. Latin and Cyrillic letters, the listed
            // accented letters, digits, whitespace and the listed punctuation and currency signs
            // stay; emoji and other scripts are removed. A null text makes Regex.Replace throw.
            text = Regex.Replace(text, @"[^а-яА-Яa-zA-Z0-9àâäôéèëêïîçùûüÿæœÀÂÄÔÉÈËÊÏÎŸÇÙÛÜÆŒäöüßÄÖÜẞąćęłńóśźżĄĆĘŁŃÓŚŹŻàèéìíîòóùúÀÈÉÌÍÎÒÓÙÚáéíñóúüÁÉÍÑÓÚÜѐёґђєіїљњћќѝўџҐЀЁЂЄІЇЉЊЋЌЍЎЏ$¥£€₩\.\s+@\-,!?¿¡%():;\#$&'*+/=\[\]\\^{}|_><~№""]", string.Empty);
            return text;
        }

        public static string CropText(string value, int cropLenth = 10)
        {
            if (value == null)
            {
                return null;
            }
            if (value.Length > cropLenth)
            {
                // Keeps the first cropLenth characters before the ellipsis: "Blackbeard" with 5
                // gives "Black...". Text exactly cropLenth long is unchanged.
                return value.Remove(cropLenth) + "...";
            }
            return value;
        }

        public static string GetBuffValue(this Pirates.Records.BuffRecord buff)
        {
            // PERCENT and MULT_PERCENT get a percent sign, and zero or positive values get "+".
            // For example, 15 as PERCENT gives "+15%", and -3 flat gives "-3" with the sign from
            // formatting.
            string percentMark = buff.valueType == BuffMathType.PERCENT || buff.valueType == BuffMathType.MULT_PERCENT
                ? "{0}%"
                : "{0}";
            if (buff.value >= 0)
            {
                percentMark = "+" + percentMark;
            }
            return string.Format(percentMark, buff.value);
        }

        public static string GetErrorTime(string error, LocalizationManager localizationManager)
        {
            if (error == null)
            {
                return null;
            }
            // Splits on spaces. Integer tokens are copied as they are, with no space after. Other
            // tokens lose any leading '#', are looked up in localization and are followed by a
            // space, so "5 #minutes" becomes "5" plus the localized text and a space.
            string[] parts = error.Split(' ');
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in parts)
            {
                int first;
                if (!int.TryParse(item, out first))
                {
                    var localizationKey = item.TrimStart(new char[]
                    {
                        '#'
                    });
                    var localization = localizationManager.Get(localizationKey);
                    stringBuilder.Append(localization + " ");
                }
                else
                {
                    stringBuilder.Append(item);
                }
            }
            if (stringBuilder.Length == 0)
            {
                return null;
            }
            return stringBuilder.ToString();
        }

        public static string GetCountableText(this object count)
        {
            // A null count formats as an empty string.
            return string.Format("{0}", count);
        }

        public static string GetCoordinatesText(Point point)
        {
            // Point (3, 7) gives "x:3, y:7".
            return string.Format("x:{0}, y:{1}", point.x, point.y);
        }

        public static string GetNumberText(this int value)
        {
            // "N0" uses the current culture's group separator and no decimals, e.g. "1,234,567" in
            // English cultures, unlike the space grouping of FormatWhite.
            return value.ToString("N0");
        }

        public static string GetNumberText(this long value)
        {
            return value.ToString("N0");
        }
    }
}
