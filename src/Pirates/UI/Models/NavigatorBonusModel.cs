/*
 * Observable models for the navigator bonus window: one row per bonus, with setters limited to
 * this assembly, and a window model whose three lists are created once and then filled by the
 * mediator.
 */
using System.Collections.Generic;
using Core;
using UnityEngine.Scripting;

namespace Pirates.UI.Models
{
    public sealed class NavigatorBonusModel:Observable
    {
        public int Level { get; internal set; }

        public string LevelRange { get; internal set; }

        public string Info { get; internal set; }
    }

    public sealed class NavigatorBonusesWindowModel:Observable
    {
        public readonly List<NavigatorBonusModel> AllLevels;
        /// <summary>
        /// It holds rows at or below the Marquee level; ContentAllLevels holds the rows above it,
        /// and AllLevels holds every row.
        /// </summary>
        public readonly List<NavigatorBonusModel> ContentSelectedLevels;
        public readonly List<NavigatorBonusModel> ContentAllLevels;

        public NavigatorBonusesWindowModel()
        {
            AllLevels = new List<NavigatorBonusModel>();
            ContentSelectedLevels = new List<NavigatorBonusModel>();
            ContentAllLevels = new List<NavigatorBonusModel>();
        }
    }
}
