using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The trim rects of atlas sprites, by rect name, as the loaded atlases give them.
    /// </summary>
    public static class SpriteTrimHelper
    {
        private static readonly Dictionary<string, Rect> Rects = new Dictionary<string, Rect>();

        public static void SetRect(string name, Rect rect)
        {
            Rects[name] = rect;
        }
    }
}
