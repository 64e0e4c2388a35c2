/*
 * Holds the data for one item requirement: an id, a requirement type and numeric value, display
 * texts, icon and mini-icon sprites with a flag for the mini icon, enough and not-enough sprites,
 * and button text.
 */
using Pirates.Types;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class ItemRequirementEntity
    {
        public int Id { get; set; }
        public RequirementType Type { get; set; }
        public int Value { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite IconMiniSprite { get; set; }
        public bool ShowIconMini { get; set; }
        public AsyncSprite EnoughImage { get; set; }
        public AsyncSprite NotEnoughImage { get; set; }
        public string ButtonText { get; set; }
    }
}
