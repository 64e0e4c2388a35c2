/*
 * Display values for one entry in the combine window's item list, built by the mediator and copied
 * onto an item view by SetData.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class CombiningItemEntity
    {
        public int Id { get; set; }

        public int Level { get; set; }

        public string Count { get; set; }

        public string Name { get; set; }

        public AsyncSprite IconSprite { get; set; }

        public AsyncSprite BackgroundSprite { get; set; }

        public Color Glow { get; set; }
    }
}
