/*
 * Offers the hero-equipment expansion permit in a buy popup, and the action completes when the
 * popup's OnComplete fires. When the popup begins a gem purchase, the action listens to storage
 * item changes and reopens the popup once the gem count reaches the permit's price. Dispose
 * removes that listener.
 */
using Injection;
using Pirates.Records;
using Pirates.UI;
using Pirates.UI.Entity;
using Records;
using Records.Initialization;
using System.Linq;
using Pirates.UI.WindowsData;
using Pirates.Types;
using Types;
using UI;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionExtendInventory : ActionBase
    {
        [Inject] protected IWindowsManager _windowsManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject] 
        private RequirementRecordMap _requirementRecordMap;

        [Inject] 
        private ItemsMap _itemsMap;

        [Inject]
        private ItemManager _itemManager;

        private readonly PathWindow _pathWindow;

        public ActionExtendInventory(PathWindow pathWindow = null)
        {
            _pathWindow = pathWindow;
        }

        public override bool Do()
        {
            ShowPopup();
            // Returns false; completion comes only through the popup's OnComplete callback.
            return false;
        }


        private void ShowPopup()
        {
            _windowsManager.Open(WindowId.BUY_POPUP, new BuyPopupEntity
                {
                    TargetAction = ItemActionType.ExpansionHeroEquipment,
                    TitleText = _localizationManager.Get("extend_inventory"),
                    CountTitleText = _localizationManager.Get(UIText.Available),
                    BuyButtonText = _localizationManager.Get(UIText.BuyAndUse),
                    ApplyButtonText = _localizationManager.Get(UIText.Apply),
                    ShowNotAvaible = true,
                    ShowChange = true,
                    NotAvaibleText = _localizationManager.Get("not_available"),
                    ChangeText = _localizationManager.Get("change"),
                    OnComplete = OnComplete,
                    OnBuyGemsStart = OnBuyGemsStart,
                    PathWindow = _pathWindow,
                });
        }

        private void OnComplete()
        {
            Complete();
        }

        /// <summary>
        /// Subscribes when a gem purchase begins; the subscription stays until Dispose, so every
        /// later matching change reopens the popup.
        /// </summary>
        private void OnBuyGemsStart()
        {
            _itemManager.UserStorage.CHANGE_ITEM += ChangeItemHandler;
        }

        /// <summary>
        /// Reacts only to gem changes. Example: with a price of 50, a count of 49 does nothing and
        /// 50 or more reopens the popup.
        /// </summary>
        private void ChangeItemHandler(int resourceId, int resourceCount)
        {
            if (resourceId == (int)ResourceType.Gems && resourceCount >= Price)
            {
                ShowPopup();
            }
        }

        /// <summary>
        /// Gem price of the permit: the first ActionPermit item for ExpansionHeroEquipment, then
        /// its Buy requirement for that id and level, then the first requirement entry's value.
        /// </summary>
        private int Price
        {
            get
            {
                int price = 0;

                ItemRecord itemRecord =
                    _itemsMap.GetByTypes(ItemTypes.ActionPermit, ItemActionType.ExpansionHeroEquipment).FirstOrDefault();
                // Without such an item the exception is logged, not thrown, and the price falls
                // back to 0.
                if (itemRecord == null)
                {
                    MVC.Log.Exception(new System.NullReferenceException("no item for expansion hero equipment"));
                    return price;
                }

                RequirementActorRecord requirementActorRecord = _requirementRecordMap.Get(GameObjectType.Item,
                    GameActionType.Buy, itemRecord.id, itemRecord.level);
                RequirementItemRecord requirementItemRecord = requirementActorRecord.GetFirst();

                // When the requirement has no entries the price stays 0, so any gem change meets
                // it.
                if (requirementItemRecord != null)
                {
                    price = requirementItemRecord.value;
                }

                return price;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _itemManager.UserStorage.CHANGE_ITEM -= ChangeItemHandler;
        }
    }
}
