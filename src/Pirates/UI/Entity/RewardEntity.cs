/*
 * Holds one upgrade reward row: a formatted value, a localized name and an icon sprite.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class RewardEntity
    {
        public string Value;
        public string Name;
        public AsyncSprite IconSprite;
    }
}
