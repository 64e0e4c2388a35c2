/*
 * Fixed Unity chat colors written as 0 to 1 float channels with full alpha. BLACK is an even
 * 0.20392 on each channel, and TEXT_GREEN and TEXT_RED are separate values from GREEN and RED.
 */
using System;
using UnityEngine;

namespace Types
{
    /// <summary>
    /// Static Enum class for chat colors
    /// </summary>
    public class ChatColor
    {
        public static readonly Color GOLD = new Color(0.941176f, 0.8549f, 0.09803f, 1.0f);
        public static readonly Color GREEN = new Color(0.4549f, 0.8705f, 0.09803f, 1.0f);
        public static readonly Color RED = new Color(0.945f, 0.5607f, 0.04705f, 1.0f);
        public static readonly Color BLACK = new Color(0.20392f, 0.20392f, 0.20392f, 1.0f);
        public static readonly Color TEXT_GREEN = new Color(0.59215f, 0.81568f, 0.29411f, 1.0f);
        public static readonly Color TEXT_RED = new Color(1.0f, 0.34117f, 0.27058f, 1.0f);
    }
}
