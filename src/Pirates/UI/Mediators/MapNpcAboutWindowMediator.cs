/*
 * Fills the NPC details window from the NPC that currently sits in the grid cell at the window's
 * coordinates. It shows name, level, description, a health share and the item icons for that
 * level, each paired with a background picked by the NPC's level. If the cell no longer holds an
 * NPC, the window closes and an action reopens the cell window for the same coordinates and server
 * id. A click on a material slot looks the item up again from the live cell and shows its
 * formatted name in a bubble beside that slot. One view entity is reused across shows.
 */
using Common.Data;
using Injection;
using Locations.PathSearchers;
using Managers;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;
using Records;
using Records.Initialization;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Mediators
{
    public class MapNpcAboutWindowMediator : BaseWindowMediator<MapNpcAboutWindowView>
    {
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private MapGridManager _gridManager;
        [Inject]
        private MapNpcRecordMap _mapNpcRecordMap;
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private ItemManager _itemManager;

        /// <summary>
        /// Created by the first GetEntity call and refilled on every later show.
        /// </summary>
        private MapNpcViewEntity _entity;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            
            Target.CLOSE += TargetOnClose;
            Target.MATERIAL += TargetOnMaterial;
        }
        
        public override void UnMediate()
        {
            base.UnMediate();
            
            Target.CLOSE -= TargetOnClose;
            Target.MATERIAL -= TargetOnMaterial;
        }

        public MapNpcAboutWindowData WindowData
        {
            get { return Data as MapNpcAboutWindowData; }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            UpdateData();
        }

        private void UpdateData()
        {
            MapNpc npc = NpcData;
            if (npc != null)
            {
                // GetEntity first sets placeholder texts and a 0.5 health value. The record branch
                // below overwrites them, so with no record the placeholders stay.
                MapNpcViewEntity entity = GetEntity();

                MapNpcRecord record = _mapNpcRecordMap.Get(npc.id);
                if (record != null)
                {
                    entity.Name = _localization.Get(record.name);
                    entity.LevelTitle = _localization.Get(UIText.Lvl) + ": ";
                    entity.Level = npc.level.ToString();
                    entity.Description = _localization.Get(record.description);

                    // Current hp divided by the level's maximum hp; for example, 30 of 120 gives
                    // 0.25.
                    entity.HealthProgress = npc.hp / (float) (record.GetLevel(npc.level).hp);
                    // Keeps two decimals of the percentage: 0.12346 * 10000 = 1234.6, which rounds
                    // to 1235 and divides to 12.35, shown as "12.35%".
                    entity.HealthPercent = MathHelper.Round(entity.HealthProgress * 10000f) / 100f + "%";

                    entity.Icon = _spriteManager.GetSprite(record.icon);
                    
                    // A null item list for this level produces an empty icon array, and the view
                    // then hides every material slot.
                    if (record.levels[npc.level].items != null)
                    {
                        entity.MaterialIcons = new Tuple<AsyncSprite, AsyncSprite>[record.levels[npc.level].items.Length];
                        int iconIndex = 0;
                        foreach (ItemLevelCount itemLevelCount in record.levels[npc.level].items)
                        {
                            ItemRecord itemRecord = _itemsMap.GetItemById(itemLevelCount.id);
                            AsyncSprite icon;
                            // An item id with no record still fills its slot with a fixed fallback
                            // sprite, so slot indexes keep matching the item list that
                            // TargetOnMaterial reads.
                            if (itemRecord != null)
                            {
                                icon = _spriteManager.GetSprite(itemRecord.icon);
                            }
                            else
                            {
                                icon = _spriteManager.GetSprite(@"icon_shutka");
                            }
                        
                            // The background comes from the NPC's level, not from the item's.
                            entity.MaterialIcons[iconIndex] = new Tuple<AsyncSprite, AsyncSprite>()
                            {
                                Item = icon,
                                Item1 = GetItemBackground(npc.level)
                            };
                            iconIndex++;
                        }
                    }
                    else
                    {
                        entity.MaterialIcons = new Tuple<AsyncSprite, AsyncSprite>[0];
                    }
                }

                Target.SetContent(entity);
            }
            else
            {
                Close(false);
                // The cell is empty or no longer holds an NPC, so the cell window for the same
                // place is opened instead.
                _actionManager.AddAction(new ActionMapOpenCellWindow(WindowData.Coords, WindowData.ServerId));
            }
        }

        /// <summary>
        /// Turns a level into a background sprite. Levels outside the table return null, and the
        /// slot is then shown without a background.
        /// </summary>
        private AsyncSprite GetItemBackground(int itemLevel)
        {
            if (itemLevel >= 0 && itemLevel < ITEM_LEVELS.Length)
            {
                return _spriteManager.GetAsyncSprite(ITEM_LEVELS[itemLevel]);
            }
            return null;
        }

        /// <summary>
        /// Indexed by level: levels 0 and 1 share gray, levels 2 to 6 step through the colors, and
        /// level 7 or more gets no entry.
        /// </summary>
        private static readonly string[] ITEM_LEVELS = new[]
        {
            "object_back_sq_gray",
            "object_back_sq_gray",
            "object_back_sq_white",
            "object_back_sq_green",
            "object_back_sq_blue",
            "object_back_sq_violet",
            "object_back_sq_orange",
        };

        /// <summary>
        /// Read from the current grid on every access, so it reflects the cell at the moment of the
        /// call rather than when the window opened.
        /// </summary>
        private MapNpc NpcData
        {
            get
            {
                MapCell cell = _gridManager.Current.Get(WindowData.Coords);
                if (cell != null && cell.Type == MapCellType.Npc)
                {
                    return cell.GetData<MapNpc>();
                }
                return null;   
            }
        }

        /// <summary>
        /// Re-reads the NPC and checks the level and item index before using them. A click on a
        /// slot with no matching item, or after the NPC has gone, does nothing.
        /// </summary>
        private void TargetOnMaterial(int index)
        {
            MapNpc npcData = NpcData;
            if (npcData == null)
            {
                return;
            }

            MapNpcRecord npcRecord = _mapNpcRecordMap.Get(npcData.id);
            if (npcRecord != null && 
                !npcRecord.levels.IsNullOrEmpty() && 
                npcRecord.levels.IsIndexInRange(npcData.level))
            {
                MapNpcLevelRecord npcLevelRecord = npcRecord.levels[npcData.level];
                if (npcLevelRecord != null && 
                    !npcLevelRecord.items.IsNullOrEmpty() && 
                    npcLevelRecord.items.IsIndexInRange(index))
                {
                    ItemLevelCount itemLevelCount = npcLevelRecord.items[index];
                    if (itemLevelCount != null)
                    {
                        Target.ShowInfoBubble(_itemManager.GetFormattedName(itemLevelCount), index);   
                    }
                }
            }
        }

        /// <summary>
        /// Resets every text to localized defaults. Name, level, level title, description and
        /// percent only get real values when a record is found.
        /// </summary>
        private MapNpcViewEntity GetEntity()
        {
            MapNpcViewEntity entity = _entity ?? (_entity = new MapNpcViewEntity());
            
            entity.Title = _localization.Get(UIText.MAP_MONSTER_INFO_DETAIL);
            entity.Description = _localization.Get(UIText.SHUTKA_BD);
            entity.HealthPercent = _localization.Get(UIText.SHUTKA_BD);
            entity.ButtonClose = _localization.Get(UIText.Close);
            entity.Level = _localization.Get(UIText.SHUTKA_BD);
            entity.LevelTitle = _localization.Get(UIText.SHUTKA_BD);
            entity.Name = _localization.Get(UIText.SHUTKA_BD);

            entity.HealthProgress = 0.5f;
            entity.HealthTitle = _localization.Get(UIText.UNIT_HEALTH);
            
            entity.SubTitle = _localization.Get(UIText.MAP_MONSTER_INFO);
            entity.Info = _localization.Get(UIText.MAP_MONSTER_INFO_2);
            entity.MaterialsTitle = _localization.Get(UIText.MAP_MONSTER_INFO_3);

            return entity;
        }

        private void TargetOnClose()
        {
            Close(false);
        }
    }
}
