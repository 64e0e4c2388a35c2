/*
 * Shared Unity text colors for buttons, context menus and shop windows. Each is written as 0 to
 * 255 channel values divided by 255, with alpha left at the three-argument default of 1.
 */
using UnityEngine;

namespace Pirates.Types
{
    public class ColorConstants
    {
        //RED BUTTON
        public static readonly Color RED_TEXT = new Color(242f/255f, 69f/255f, 69f/255f);

        //GREEN BUTTON
        public static readonly Color GREEN_TEXT = new Color(189f/255f, 228f/255f, 61f/255f);

        //CONTEXT MENU
        public static readonly Color DARK_RED_TEXT = new Color(170/255f, 45/255f, 54/255f);
        /// <summary>
        /// An int divided by the float 255f yields a float, so 60/255f equals 60f/255f. Without the
        /// f suffix this would be integer division and give 0.
        /// </summary>
        public static readonly Color DARK_GREEN_TEXT = new Color(60/255f, 121/255f, 52/255f);
        public static readonly Color LIGHT_YELLOW_TEXT = new Color(1f, 223/255f, 161/255f);

        //SHOP WINDOWS
        public static readonly Color DARK_BROWN_TEXT = new Color(98/255f, 73/255f, 56/255f);
        public static readonly Color LIGHT_RED_TEXT = new Color(231/255f, 52/255f, 52/255f);
        public static readonly Color LIGHT_GREEN_TEXT = new Color(149/255f, 169/255f, 21/255f);
    }
}
