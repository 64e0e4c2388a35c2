/*
 * Describes an item with its runes, bonuses and description, comparable by required level.
 */
using UnityEngine;

namespace Pirates.UI.Types {
    public class Thing : System.IComparable<Thing> {
        public string Title;
        public ThingType Type;
        public ThingKind Kind;
        public int RequiredLevel;
        public int Level;
        public string IcondId;

        public Rune[] Runes;
        public Bonus[] Bonuses;
        public string Description;

        /// <summary>
        /// Orders ascending by RequiredLevel, and a null other counts as equal. Example: this 5
        /// against other 3 returns 1.
        /// </summary>
        public int CompareTo(Thing other) {
            if(other == null || other.RequiredLevel == RequiredLevel) {
                return 0;
            }

            return other.RequiredLevel > RequiredLevel ? -1 : 1;
        }
    }
}
