/*
 * Derives display values for one hero item from an AnotherDescriptionThingWindowData: its
 * inventory and object ids, its current level, and whether the hero meets its hero-level
 * requirement. Level looks up the hero's inventory entry by object id. Requirement lookups pass
 * that level to the injected requirement map, so GetHeroLevel and ValidHeroLevel depend on both
 * the window data and the injected map. GetCompositeItems separately filters the hero's composite
 * list by object id.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.WindowsData;
using Injection;

namespace Pirates.UI
{
    public sealed class AnotherDescriptionDataBuilder
    {
        /// <summary>
        /// Marked for the injector and assigned nowhere in this class, so every requirement lookup
        /// needs it filled first.
        /// </summary>
        [Inject]
        private RequirementRecordMap _requirementRecordMap;

        private readonly AnotherDescriptionThingWindowData _data;

        public AnotherDescriptionDataBuilder(AnotherDescriptionThingWindowData data)
        {
            _data = data;
        }

        public int ItemId
        {
            get { return _data.Item.InventoryId; }
        }

        public int ObjectId
        {
            get { return _data.Item.ObjectId; }
        }

        /// <summary>
        /// Takes the level of the first HeroItems.items entry whose objectId matches this item's
        /// ObjectId.
        /// </summary>
        public int Level
        {
            get
            {
                var temp = GetInventoryItem(ObjectId);
                return temp.level;
            }
        }

        /// <summary>
        /// Example: hero level 5 against a Hero requirement of 7 gives false. With no Hero
        /// requirement the required level is 0, so any non-negative hero level passes.
        /// </summary>
        public bool ValidHeroLevel
        {
            get
            {
                var heroLevel = _data.Hero.level;
                var itemHeroLevel = GetHeroLevel(ItemId);
                return heroLevel >= itemHeroLevel;
            }
        }

        /// <summary>
        /// Returns the value of the first requirement of type Hero, or 0 when the record has no
        /// items or none of that type.
        /// </summary>
        public int GetHeroLevel(int id)
        {
            var items = GetRequirementItems(id);
            if (items == null)
            {
                return 0;
            }
            foreach (var item in items)
            {
                if (item.type == RequirementType.Hero)
                {
                    return item.value;
                }
            }
            return 0;
        }

        /// <summary>
        /// Each composite entry for the object becomes one row with count fixed at 1, keeping its
        /// id, level and orderId.
        /// </summary>
        public List<IdLevelCountOrderId> GetCompositeItems(int objectId)
        {
            var items = _data.HeroItems.composite.Where(temp => temp.objectId.Equals(objectId)).ToList();

            return items.ConvertAll(temp => new IdLevelCountOrderId(temp.id, temp.level, 1, temp.orderId)).ToList();
        }

        /// <summary>
        /// The level argument comes from Level, which is looked up by this item's ObjectId whatever
        /// id is passed in.
        /// </summary>
        private RequirementItemRecord[] GetRequirementItems(int id)
        {
            return _requirementRecordMap.Get(GameObjectType.HeroItem, GameActionType.Undefined, id, Level).items;
        }

        private IdLevelObjectId GetInventoryItem(int objectId)
        {
            return _data.HeroItems.items.FirstOrDefault(temp => temp.objectId.Equals(objectId));
        }
    }
}
