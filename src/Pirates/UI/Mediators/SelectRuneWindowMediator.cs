/*
 * Drives the rune selection window: on show it subscribes to the view's events, lists the runes
 * the player owns at or below the target item's level, and shows an empty placeholder as the
 * selection. Clicking a rune stores it and shows its bonus rows. The encrust click inserts the
 * stored rune into the slot named by the window data and closes the window only if the insert
 * succeeds. Handlers added in ShowStart are removed in HideStart, so the two must stay paired.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class SelectRuneWindowMediator : LocalizedWindowMediator<SelectRuneWindowView>
    {
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        [Inject]
        private ItemManager _itemManager;
        [Inject]
        private HeroInventoryManager _inventoryManager;
        [Inject]
        private RuneManager _runeManager;
        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        /// <summary>
        /// The rune the player has chosen. It is reset to null on each show, so an encrust click
        /// before any choice reports an error.
        /// </summary>
        private SelectRuneWindowEntity _selectedRune;

        public override void ShowStart()
        {
            base.ShowStart();
            _selectedRune = null;
            Target.OnRuneSelectClick += OnRuneSelectClickHandler;
            Target.OnRuneEncrustClick += OnRuneEncrustClick;

            Target.SetRunes(GetData());
            // The placeholder's Id of -1 makes the view grey out the encrust button, and null
            // bonuses leave the bonus list empty.
            Target.SetSelectedRune(CreateEmptyRune(),null);
        }

        public override void HideStart()
        {
            base.HideStart();
            Target.OnRuneSelectClick -= OnRuneSelectClickHandler;
            Target.OnRuneEncrustClick -= OnRuneEncrustClick;
        }

        /// <summary>
        /// Id -1 is the sentinel that SelectRuneWindowView.SetSelectedRune checks; the background
        /// uses the level-1 color info.
        /// </summary>
        private SelectRuneWindowEntity CreateEmptyRune()
        {
            var entity = new SelectRuneWindowEntity
                             {
                                 Id = -1, 
                                 Description = _localizationManager.Get("rune_in_help_1"),
                                 BackgroundSprite = _colorLevelItemConfigurator.GetInfo(1).rectItemSprite
                             };
            return entity;
        }

        private void OnRuneEncrustClick()
        {            
            if(_selectedRune == null)
            {
                _notificationManager.NotifyError(_localizationManager.Get("rune_in_err"));
                return;
            }
            // The window must be opened with SelectRuneWindowWindowData; with any other data the
            // cast yields null and this line throws.
            var objectId = (Data as SelectRuneWindowWindowData).ThingObjectId;
            var slotId = (Data as SelectRuneWindowWindowData).SlotId;
            var resultEncrust = _runeManager.InsertRune(objectId,_selectedRune.Id,_selectedRune.Level,slotId);
            if(!resultEncrust)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_encrust"));
                return;
            }
            // Reached only when the insert succeeds; on failure the window stays open and the
            // selection is kept.
            Close(false);
        }

        private void OnRuneSelectClickHandler(SelectRuneWindowEntity entity)
        {
            _selectedRune = entity;
            Target.SetSelectedRune(entity, GetRuneBonuses(entity));
        }

        /// <summary>
        /// Builds one bonus row per buff recorded for this rune's id and level, ordered by buffId
        /// so rows keep a fixed order.
        /// </summary>
        private BonusDescription[] GetRuneBonuses(SelectRuneWindowEntity data) {
            // Copies the buffs into a new list before sorting.
            var buffs = new List<BuffRecord>(_buffRecordMap.GetBuffs(GameObjectType.Item, data.Id, data.Level, false));
            var result = new BonusDescription[buffs.Count];
            buffs.SortBy((temp) => { return temp.buffId; });
            for (int i = 0; i < buffs.Count; i++) {
                result[i] = new BonusDescription(_spriteManager.GetSprite(buffs[i].icon),
                                                   _localizationManager.Get(buffs[i].name),
                                                   TextsUtilites.GetBuffValue(buffs[i]));
            }
            return result;
        }

        private IEnumerable<SelectRuneWindowEntity> GetData()
        {
            var result = new List<SelectRuneWindowEntity>();
            // Gets id, level and count entries for the items of type 7 in the player's storage.
            var itemLevelCount = _itemManager.UserStorage.GetItemsLevelByType(7);
            var objectId = (Data as SelectRuneWindowWindowData).ThingObjectId;
            // The target item's level caps which rune levels are offered.
            var weaponLevel = _inventoryManager.GetInventoryItem(objectId).level;
            foreach (var resultItem in itemLevelCount)
            {
                // Skips entries the player holds none of.
                if(resultItem.count <= 0)
                {
                    continue;
                }
                // Example: with a target at level 3, runes at levels 2 and 3 are listed and a
                // level-4 rune is skipped.
                if(resultItem.level > weaponLevel)
                {
                    continue;
                }
                var record = _itemsMap.GetItemByIdAndLevel(resultItem.id, resultItem.level);
                var entity = new SelectRuneWindowEntity
                            {
                                Id = record.id,
                                Title = _localizationManager.Get(record.name),
                                Description = _localizationManager.Get(record.description),
                                Count = resultItem.count,
                                IconSprite = _spriteManager.GetSprite(record.icon),
                                BackgroundSprite = _colorLevelItemConfigurator.GetInfo(record.level).rectItemSprite,
                                Level = record.level
                            };
                result.Add(entity);
            }
            // Orders the list with SortingFunction before it goes to the view.
            result.Sort(SortingFunction);
            return result;
        }

        /// <summary>
        /// Sorts the highest level first, then by ascending Id. Example: (Id 5, L2), (Id 3, L2),
        /// (Id 9, L4) sorts to 9, 3, 5.
        /// </summary>
        public int SortingFunction(SelectRuneWindowEntity entity1, SelectRuneWindowEntity entity2)
        {
            if (entity1.Level != entity2.Level) return entity2.Level.CompareTo(entity1.Level);
            return entity1.Id.CompareTo(entity2.Id);
        }
    }
}
