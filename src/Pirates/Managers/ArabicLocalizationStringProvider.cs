/*
 * Shapes Arabic text for display without diacritics, using Hindu digits except in strings
 * containing the "{0}" placeholder.
 */
using Managers;
using ArabicSupport;

namespace Pirates.Managers
{
    public class ArabicLocalizationStringProvider : ILocalizationStringProvider
    {
        private const string kFormattedValue = "{0}";

        public string Get(string value)
        {
            return ArabicFixer.Fix(value, showTashkeel: false, useHinduNumbers: !value.Contains(kFormattedValue));
        }
    }
}
