/*
 * Holds one tab's index, key, text, icon and count as plain settable properties, with no
 * behaviour.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class HeroSkillsTabEntity
    {
        public int Index { get; set; }
        public string Key { get; set; }
        public string Text { get; set; }
        public AsyncSprite Icon { get; set; }
        public int Count { get; set; }
    }
}
