/*
 * Returns localized text unchanged; LocalizationManager uses it for every language except Arabic.
 */
using System;
using ArabicSupport;
using Managers;
using Random = UnityEngine.Random;

namespace Pirates.Managers
{
    public class DefaultLocalizationStringProvider : ILocalizationStringProvider
    {
        public string Get(string value)
        {
            return value;
        }
    }
}
