/*
 * Prepares and drives the rune info popup. On show it takes the RuneInfoPopupData, fills its
 * display fields from localization, sprite, color-level and buff lookups, then hands it to the
 * view. The view's extract button reports back here, and the mediator closes the popup and opens
 * the buy-and-use window with the rune's slot and level. The subscription made in Mediate is
 * undone in UnMediate.
 */
using Injection;
using Pirates.UI.Components;
using Pirates.UI.Views;
using UnityEngine;
using Types;
using Common.Data;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Records;
using Records.Initialization;
using Pirates.UI.WindowsData;
using Utilities;
using System.Text;

namespace Pirates.UI.Mediators
{
    public sealed class RuneInfoPopupMediator : LocalizedWindowMediator<RuneInfoPopupView>
    {
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private ItemsMap _itemMap;

        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        [Inject]
        private HeroInventoryManager _heroInventoryManager;

        private RuneInfoPopupData _data;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.ON_EXTRACT_RUNE_CLICK += OnExtractRuneClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.ON_EXTRACT_RUNE_CLICK -= OnExtractRuneClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // Data of any other type closes the popup at once, so nothing after this runs with a
            // null _data.
            _data = Data as RuneInfoPopupData;
            if (_data == null)
            {
                Close();
                return;
            }

            LocalizeAndUpdateData(_data);

            if (Target != null)
                Target.SetData(_data);
        }

        /// <summary>
        /// Overwrites fields of the passed data in place, so the view reads strings and sprites
        /// that are already resolved. It stops silently when the record or any of the four checked
        /// services is null.
        /// </summary>
        private void LocalizeAndUpdateData(RuneInfoPopupData data)
        {
            if (data == null || data.ItemRecord == null)
                return;

            if(_localizationManager == null
            || _spriteManager == null
            || _itemMap == null
            || _buffRecordMap == null)
                return;

            // Title is passed through the localization lookup and replaced by its result.
            data.Title = _localizationManager.Get(data.Title);
            data.Icon = _spriteManager.GetSprite(data.ItemRecord.icon);
            data.Name = _localizationManager.Get(data.ItemRecord.name);
            data.Description = _colorLevelItemConfigurator.GetColoredLevel(data.ItemRecord.level);

            // Background and glow color keep their previous values when the configurator has no
            // entry for this level.
            var colorLevelItem = _colorLevelItemConfigurator.GetInfo(data.ItemRecord.level);
            if (colorLevelItem != null)
            {
                data.Background = colorLevelItem.sprite;
                data.GlowColor = colorLevelItem.color;
            }

            // The label is non-empty only for a rune that sits in a slot (SlotId above -1), and
            // the view hides the extract button when the label is empty.
            data.RuneExtractButtonLabel = (data.ItemRecord.type == ItemTypes.Rune && data.SlotId > -1) ? _localizationManager.Get("extract") : string.Empty;

            if (data.ItemRecord.type == ItemTypes.Rune)
            {
                // Bonuses are built only for a rune whose record lists child items; otherwise
                // Bonuses is left as it was.
                if (data.ItemRecord.items != null && data.ItemRecord.items.Length > 0)
                {
                    var buffs = _buffRecordMap.GetBuffs(GameObjectType.Item, data.ItemRecord.id, data.ItemRecord.level);
                    data.Bonuses = new BonusDescription[buffs.Length];
                    for (int i = 0; i < data.Bonuses.Length; i++)
                    {
                        data.Bonuses[i] = new BonusDescription();

                        // A null buff still leaves an empty BonusDescription in its place, so the
                        // array length always matches the buff count.
                        if (buffs[i] == null)
                            continue;

                        data.Bonuses[i].Name = _localizationManager.Get(buffs[i].name);
                        data.Bonuses[i].Value = TextsUtilites.GetBuffValue(buffs[i]);
                    }
                }
            }
        }

        private void OnExtractRuneClick()
        {
            var inputData = new BuyAndUseObjectData
            {
                ResourceID = -1,
                ActionType = ItemActionType.ExtractRune,
                Title = "rune_extract_up",
                State = ViewState.None,
                SortType = SortType.RuneSort
            };

            // The popup closes before the lookup, so when no composite item is found the popup is
            // simply closed.
            Close();
            var composite = _heroInventoryManager.GetCompositeItem(_data.ObjectId, _data.ItemRecord.id);
            if (composite != null)
            {
                // The rune's level is taken from the hero's composite item, not from the record
                // shown in the popup.
                inputData.RuneItem = new RuneItem(_data.ObjectId, _data.ItemRecord.id, _data.SlotId, composite.level);
                _windowManager.Open(true, WindowId.BUY_AND_USE_OBJECT, inputData);
            }
        }
    }
}
