/*
 * Data for one gerb: the sprites for the background, the rod back and front, and the icon, plus
 * the background and icon colors.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class GerbEntity
    {
        public AsyncSprite RodBackSprite;
        public AsyncSprite BackgroundSprite;
        public AsyncSprite RodIconSprite;
        public AsyncSprite IconSprite;

        public Color BackgroundColor;
        public Color IconColor;

        /// <summary>
        /// Shallow copy: sprite references are shared and the Color structs are copied, so
        /// reassigning fields on the clone leaves the source entity unchanged.
        /// </summary>
        public GerbEntity Clone()
        {
            return new GerbEntity()
            {
                RodBackSprite = RodBackSprite,
                BackgroundSprite = BackgroundSprite,
                RodIconSprite = RodIconSprite,
                IconSprite = IconSprite,
                
                BackgroundColor = BackgroundColor,
                IconColor = IconColor
            };
        }
    }
}
