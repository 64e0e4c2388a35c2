/*
 * Plain data for one slot in the craft material panel. Count is text that is already formatted,
 * and the Enable flags choose between a filled slot and an empty placeholder.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class ThingsCraftItemEntity
    {
        public ThingsCraftItemEntity()
        {
        }

        public int Id { set; get; }

        public int Index { set; get; }

        public int Level { set; get; }

        public string Count { set; get; }

        public AsyncSprite Icon { set; get; }

        public AsyncSprite Back { set; get; }

        public bool IconEnable { set; get; }

        public bool BackEnable { set; get; }

        public bool EmtyMaterialEnable { set; get; }

        public bool Selected { set; get; }

        public bool Interactable { set; get; }
    }
}
