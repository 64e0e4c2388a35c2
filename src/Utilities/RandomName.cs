/*
 * Returns a random word from the "names" text asset in Resources, which is loaded once and then
 * cached.
 */
using UnityEngine;

namespace Utilities
{
    public class RandomName
    {
        private static TextAsset _namesAsset;

        public static string GenerateName
        {
            get
            {
                if (Names == null)
                    return string.Empty;
                if (string.IsNullOrEmpty(Names.text))
                    return string.Empty;
                // Splitting on single spaces means a double space leaves an empty entry that can
                // be picked. Random.Range's int max is exclusive, so every index is in range.
                var allNames = Names.text.Split(' ');
                var randIndex = Random.Range(0, allNames.Length);
                return allNames[randIndex];
            }
        }

        private static TextAsset Names
        {
            get
            {
                // A failed load leaves the field null, so each later access tries Resources.Load
                // again.
                if (_namesAsset != null)
                    return _namesAsset;

                _namesAsset = Resources.Load<TextAsset>("names");
                return _namesAsset;
            }
        }

    }
}
