/*
 * Holds one resource-cost row for the upgrade window. The mediator fills the id, type, a title
 * with the formatted amount, an icon, and a check or cross icon.
 */
using Pirates.Types;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class ResourceRequirementEntity
    {
        public int Id { get; set; }
        public RequirementType Type { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite EnoughIcon { get; set; }
        public Color DefaultColor { get; set; }
        public Color NotEnoughColor { get; set; }
    }
}
