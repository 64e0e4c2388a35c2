/*
 * Builds craft view data for hero items and runs crafting. CreateCraftItems and CreateCraftItem
 * turn produce requirement records into CraftItemInfo with buffs, requirement checks and per-level
 * success chances. StartCraft computes the buffed time, sends the craft request, remembers the
 * items spent under the object id, may add a placeholder inventory item and registers the action
 * with CraftLogic. When CraftLogic reports completion or cancellation, the placeholder and the
 * remembered items are dropped. Those handlers are attached at once if a location is selected,
 * otherwise on the next location selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Locations;
using Locations.Managers;
using Managers;
using MVC;
using Net;
using Net.Summary;
using Pirates.Net.Summary;
using Pirates.UI;
using Pirates.UI.Views;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.WindowsData;

namespace Pirates.Managers
{
    public class CraftManager : Manager
    {
        [Inject] private HeroManager _heroManager;
        [Inject] private ServerRequest _serverRequest;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private ValidationManager _validationManager;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private LocationModel _locationModel;
        [Inject] private TimeForActionsRecordMap _timeForActionsRecordMap;
        [Inject] private HeroInventoryManager _inventoryManager;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private BuffManager _buffManager;

        /// <summary>
        /// Number of item levels. Every per-level array here has this length, and level n is stored
        /// at index n-1.
        /// </summary>
        public const int LEVEL_COUNT = 6;

        /// <summary>
        /// Items spent per craft object id, kept until that craft completes or is cancelled.
        /// </summary>
        Dictionary<int, ItemLevelCount[]> _craftItems = new Dictionary<int, ItemLevelCount[]>();

        /// <summary>
        /// Random id of the latest placeholder inventory item, set to -1 after removal; only one id
        /// is tracked at a time.
        /// </summary>
        private int _lastId;

        private CraftLogic _craftLogic;

        /// <summary>
        /// Looked up from the current location on first use and cached, so a later location change
        /// does not refresh it.
        /// </summary>
        private CraftLogic CraftLogic
        {
            get
            {
                if (_craftLogic == null)
                {
                    _craftLogic = _locationModel.Current.Get<CraftLogic>();
                }

                return _craftLogic;
            }
        }

        /// <summary>
        /// Counts how many items of each level would be spent to meet each item requirement, taking
        /// from the highest level down. For example, needing 5 with 2 held at level 6 and 4 at
        /// level 3 adds 2 at index 5 and 3 at index 2. Gem requirements are skipped, and every
        /// count stays zero when valid is false.
        /// </summary>
        private int[] GetItems(List<RequirementItemInfo> requirenments, bool valid)
        {
            int[] itemsCountPerLevel = new int[LEVEL_COUNT];

            if (valid)
            {
                foreach (RequirementItemInfo requirement in requirenments)
                {
                    if (requirement.Type == RequirementType.Item && requirement.Id != (int)ResourceType.Gems)
                    {
                        int remaining = requirement.Value;
                        Dictionary<int, int> itemLevels = _itemManager.UserStorage.GetItemLevelValue(requirement.Id);
                        for (int i = LEVEL_COUNT; i > 0; i--)
                        {
                            int count = itemLevels.GetValue(i);
                            // Once the requirement is met, remaining is 0, so lower levels add
                            // nothing.
                            if (itemLevels.ContainsKey(i) && count > 0)
                            {
                                int used = count > remaining ? remaining : count;
                                remaining -= used;
                                itemsCountPerLevel[i - 1] += used;
                            }
                        }
                    }
                }
            }
            return itemsCountPerLevel;
        }

        /// <summary>
        /// Returns the chance for each level from 1 to 6, computed from the spent items, as rounded
        /// percent strings.
        /// </summary>
        public string[] GetBestChances(List<RequirementItemInfo> requirenments, bool valid)
        {
            int[] itemsCountPerLevel = GetItems(requirenments, valid);

            string[] bestChanses = new string[LEVEL_COUNT];
            for (int i = 0; i < LEVEL_COUNT; i++)
            {
                float bestChance = GetChance(itemsCountPerLevel, i + 1);
                bestChanses[i] = Chances2String(bestChance);
            }

            return bestChanses;
        }

        /// <summary>
        /// Rounds to one decimal and appends a percent sign, so 33.333 becomes 33.3%.
        /// </summary>
        public string Chances2String(double value)
        {
            return Math.Round(value, 1) + "%";
        }

        public float[] GetChances(int[] items)
        {
            float[] percents = new float[LEVEL_COUNT];

            for (int level = 0; level < percents.Length; level++)
            {
                int l = level + 1;
                percents[level] = GetChance(items, l);
            }

            return percents;
        }

        /// <summary>
        /// Weights each level's count by 1/2^(level-1), and the chance is the level's weight over
        /// the sum of all weights, times 100. Counts [4,2,0,0,0,0] give weights 4 and 1, so level 1
        /// is 80% and level 2 is 20%. A sum below 0.01 returns 0 instead of dividing by it.
        /// </summary>
        public float GetChance(int[] items, int level)
        {
            float result = 0;
            int index = level - 1;
            // An out-of-range level reads as 0, but the sum loop still requires items to have at
            // least LEVEL_COUNT entries.
            int value = items.ElementAtOrDefault(index);
            float devByIndex = (value / Mathf.Pow(2f, index));
            float devBySum = 0;
            for (int j = 0; j < LEVEL_COUNT; j++)
            {
                devBySum += (items[j] / Mathf.Pow(2, j));
            }

            result = (Math.Abs(devBySum) < 0.01) ? 0 : devByIndex / devBySum * 100f;
            return result;
        }

        /// <summary>
        /// Builds info for every hero-item produce requirement whose item record matches slotType;
        /// records without an item record are skipped.
        /// </summary>
        public List<CraftItemInfo> CreateCraftItems(global::Types.HeroSlotType slotType)
        {
            List<CraftItemInfo> result = new List<CraftItemInfo>();
            foreach (RequirementActorRecord record in _requirementRecordMap.Get(GameObjectType.HeroItem,
                GameActionType.Produce, false))
            {
                ItemRecord itemRecord = _itemsMap.GetItemById(record.id);
                if (itemRecord != null)
                {
                    if (itemRecord.heroSlotType == slotType)
                    {
                        result.Add(CreateCraftItem(record));
                    }
                }
            }

            return result;
        }

        public CraftItemInfo GetCraftInfo(int id)
        {
            RequirementActorRecord record = _requirementRecordMap.Get(GameObjectType.HeroItem, GameActionType.Produce,
                id, 0, false);
            return CreateCraftItem(record);
        }

        public CraftItemInfo CreateCraftItem(RequirementActorRecord item)
        {
            ItemRecord itemRecord = _itemsMap.GetItemById(item.id);
            BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.HeroItem, item.id, false);

            CraftItemInfo result = new CraftItemInfo
            {
                Id = itemRecord.id,
                Name = _localizationManager.Get(itemRecord.name),
                Icon = _spriteManager.GetSprite(itemRecord.icon),
                ChanceTitle = _localizationManager.Get(UIText.ArtifCreationChanceUp),
                ChanceSecondTitle = _localizationManager.Get(UIText.ArtifactLvl),
                ButtonCreateLabel = _localizationManager.Get(UIText.BubbleCreate),
                BuffTitle = _localizationManager.Get(UIText.BuffName),
                BuffSecondTitle = _localizationManager.Get(UIText.BuffValue),
                Buffs = new Dictionary<int, Dictionary<int, string>>()
            };

            // Groups buff rows by buffId. Key 0 holds the localized buff name, and the other keys
            // are gameObjectParam values holding the absolute value, with % for percent types.
            // Rows with buffId 0 are skipped, and only the first row for each param is kept.
            foreach (BuffRecord buff in buffRecords)
            {
                if (buff.buffId == 0)
                {
                    continue;
                }

                if (!result.Buffs.ContainsKey(buff.buffId))
                {
                    Dictionary<int, string> values = new Dictionary<int, string>();
                    values.Add(0, _localizationManager.Get(buff.name));
                    result.Buffs.Add(buff.buffId, values);
                }

                Dictionary<int, string> buffValues;
                result.Buffs.TryGetValue(buff.buffId, out buffValues);
                if (buffValues != null)
                {
                    string valueType = buff.valueType == BuffMathType.PERCENT ||
                                       buff.valueType == BuffMathType.MULT_PERCENT
                        ? "%"
                        : string.Empty;
                    if (!buffValues.ContainsKey(buff.gameObjectParam))
                    {
                        buffValues.Add(buff.gameObjectParam, Math.Abs(buff.value) + valueType);
                    }
                }
            }

            bool valid = true;
            bool validMaterials = true;
            int heroLevel = 0;
            IEnumerable<RequirementItemRecord> requirenments;
            // When present, a hero-level requirement from the item's Undefined-action record is
            // enumerated along with the item's own requirements.
            RequirementItemRecord levelRequirment = GetLevelRequirementItem(item.id, item.level);
            if (levelRequirment != null)
            {
                requirenments = new DynamicEnumerable<RequirementItemRecord>(item.items, new[]
                {
                    levelRequirment
                });
            }
            else
            {
                requirenments = EnumerablePool.Enumerator(item.items);
            }

            // Each requirement becomes a row, and a row whose item record is missing is logged and
            // dropped. A type the switch does not handle keeps IsValide false, which makes the
            // whole item invalid.
            foreach (RequirementItemRecord requirenment in requirenments)
            {
                RequirementItemInfo record = new RequirementItemInfo();
                ItemRecord currentItemRecord = _itemsMap.GetItemById(requirenment.id);
                if (currentItemRecord == null)
                {
                    Log.Exception(new NullReferenceException("record is null for id " + requirenment.id));
                    continue;
                }

                ItemStorage storage = _itemManager.UserStorage;
                switch (requirenment.type)
                {
                    case RequirementType.Hero:
                        record.Id = requirenment.id;
                        record.Type = requirenment.type;
                        record.Icon = _spriteManager.GetSprite("player_count_icon");
                        record.Name = _localizationManager.Get("hero_lvl");
                        record.Value = requirenment.value;
                        record.IsValide = _heroManager.Level >= requirenment.value;
                        record.NeedX = false;
                        heroLevel = requirenment.value;
                        break;
                    case RequirementType.Item:
                        // Item requirements count stock across all levels and also decide
                        // ValidMaterials, which gates the chance calculation.
                        int value = storage.GetAnyLevelCount(requirenment.id);
                        record.Id = requirenment.id;
                        record.Type = requirenment.type;
                        record.Icon = _spriteManager.GetSprite(currentItemRecord.icon);
                        record.Name = _localizationManager.Get(currentItemRecord.name);
                        record.Value = requirenment.value;
                        record.IsValide = value >= requirenment.value;
                        record.NeedX = true;
                        if (!record.IsValide)
                        {
                            validMaterials = false;
                        }

                        break;
                    case RequirementType.Resource:
                        // Resources are read at level 1 only.
                        int resourceValue = storage.GetItemValue(requirenment.id, 1);
                        record.Id = requirenment.id;
                        record.Type = requirenment.type;
                        record.Icon = _spriteManager.GetSprite(currentItemRecord.icon);
                        record.Name = _localizationManager.Get(currentItemRecord.name);
                        record.Value = requirenment.value;
                        record.ValueFormat = PriceFormat.Format(requirenment.value);
                        record.IsValide = resourceValue >= requirenment.value;
                        record.NeedX = false;
                        break;
                }

                if (!record.IsValide)
                {
                    valid = false;
                }

                result.RequirementInfos.Add(record);
            }

            result.Valid = valid;
            result.ValidMaterials = validMaterials;
            result.HeroLevel = heroLevel;
            // Sorting puts hero level first, then resources, then the rest.
            result.RequirementInfos.Sort(CraftItemCompare.Default);
            // If any item requirement is unmet, GetItems returns zeros and every chance reads 0%.
            result.bestChanses = GetBestChances(result.RequirementInfos, validMaterials);
            return result;
        }

        public void StartCraft(int objectId, ItemLevelCount[] items, bool instant)
        {
            // The base time comes from the time record, or 0 when there is none; then the speed
            // buff and the time buff are applied in that order.
            TimeForActionRecord timeRecord = _timeForActionsRecordMap.GetTimeForAction(objectId,
                GameObjectType.HeroItem, GameActionType.Produce);
            int time = timeRecord != null ? timeRecord.time : 0;

            BuffValue speed = _buffManager.GetBuffValue(GameObjectType.HeroItem, GameActionType.Produce,
                BuffType.Speed, false);
            BuffValue timeBuff = _buffManager.GetBuffValue(GameObjectType.HeroItem, GameActionType.Produce,
                BuffType.Time, false);

            time = speed.CalculateTime(time);
            time = timeBuff.CalculateToInt(time);
            int craftTime = time;

            _serverRequest.craft(objectId, items, instant);

            // Dictionary.Add throws if objectId is still tracked from an earlier craft that has
            // not completed or been cancelled.
            _craftItems.Add(objectId, items);

            // Only timed crafts get a placeholder inventory item; instant and zero-time crafts do
            // not.
            if (!instant && craftTime > 0)
            {
                AddItemToInventory(objectId);
            }

            // The action is registered with zero remaining time when instant.
            CraftLogic.Add(new ActionSummary()
            {
                objectType = GameObjectType.HeroItem,
                actionType = GameActionType.Produce,
                active = true,
                isMain = true,
                objectId = objectId,
                remainingTime = instant ? 0 : craftTime,
            });

            AddListeners();
        }

        private void RemoveCraftItems(int objectId)
        {
            _craftItems.Remove(objectId);
        }

        public ItemLevelCount[] GetCraftItems(int objectId)
        {
            ItemLevelCount[] result;
            _craftItems.TryGetValue(objectId, out result);
            return result;
        }

        /// <summary>
        /// Adds a level-0 placeholder for objectId under a random id seeded by the current
        /// millisecond, and stores that id in _lastId, replacing any earlier one.
        /// </summary>
        public void AddItemToInventory(int objectId)
        {
            DateTime now = DateTime.Now;
            System.Random random = new System.Random(now.Millisecond);
            _lastId = random.Next();
            _inventoryManager.AddInventoryItem(new IdLevelObjectId()
            {
                id = objectId,
                objectId = _lastId,
                level = 0
            }, true);
        }

        /// <summary>
        /// Removes the placeholder only when the item stored under _lastId belongs to objectId;
        /// _lastId is reset to -1 either way.
        /// </summary>
        private void RemoveFromInventory(int objectId)
        {
            IdLevelObjectId itemRecord = _inventoryManager.GetInventoryItem(_lastId);
            if (itemRecord != null && itemRecord.id == objectId)
            {
                _inventoryManager.RemoveInventoryItem(itemRecord);
            }

            _lastId = -1 ;
        }

        private void LocationModelOnSelectLocation(Locations.Location location)
        {
            AddCraftProcessListeners();
        }

        private void AddCraftProcessListeners()
        {
            CraftLogic.COMPLETE += CraftLogicOnComplete;
            CraftLogic.CANCEL += CraftLogicOnCancel;
        }

        private void AddListeners()
        {
            // Without a selected location, the CraftLogic handlers are attached on the next
            // SelectLocation instead.
            if (_locationModel.Selected)
            {
                AddCraftProcessListeners();
            }
            else
            {
                _locationModel.SelectLocation += LocationModelOnSelectLocation;
            }
        }

        private void CraftLogicOnComplete(int objectId)
        {
            RemoveFromInventory(objectId);
            RemoveCraftItems(objectId);
        }

        private void CraftLogicOnCancel(int objectId)
        {
            RemoveFromInventory(objectId);
            RemoveCraftItems(objectId);
        }

        /// <summary>
        /// Reads the item's Undefined-action record at level 0 and returns its first hero
        /// requirement, or null when there is no record.
        /// </summary>
        private RequirementItemRecord GetLevelRequirementItem(int id, int level)
        {
            RequirementActorRecord record = null;
            record = _requirementRecordMap.Get(GameObjectType.HeroItem, GameActionType.Undefined, id, 0, false);
            if (record != null)
            {
                return record.GetFirst(RequirementType.Hero);
            }

            return null;
        }
    }
}
