/*
 * Display data for one rune cell: id, level, sprite, plus lock and empty flags.
 */
using UnityEngine;

namespace Pirates.UI.Entity {
    public class ChoiceThingIconEntity {
        public int Id;
        public int Level;
        public AsyncSprite IconSprite;
        public bool Locked;
        public bool Empty;
    }
}
