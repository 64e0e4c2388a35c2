/*
 * Uses a health item on the hero, asking for confirmation when current HP already equals the
 * maximum. The apply step is the callback from the constructor or, when none is given, a default
 * that uses the item by id and level through ThingsManager. Do returns true in every path, even
 * while the confirmation window is open.
 */
using Injection;
using Pirates.UI.WindowsData;
using Pirates.UI;
using Records.Initialization;
using System;

namespace Pirates.Managers.Actions
{
    public class ActionIncreaseHeroHP : ActionBase
    {
        [Inject] protected IWindowsManager _windowsManager;

        [Inject] private ThingsManager _thingsManager;
        [Inject] private HeroManager _heroManager;
        
        private ItemRecord _itemRecord;

        private Action _onApplyItem;

        public ActionIncreaseHeroHP(ItemRecord record, Action OnApplyItem = null)
        {
            _itemRecord = record;
            
            _onApplyItem = OnApplyItem;

            if (_onApplyItem == null)
            {
                // Default apply step; it reads _thingsManager only when it runs, not at
                // construction.
                _onApplyItem = () => _thingsManager.UseItem(new Item
                {
                    ID = _itemRecord.id,
                    Level = _itemRecord.level
                });
            }
        }

        public override bool Do()
        {
            // Nothing is applied when HeroManager was not injected.
            if (_heroManager == null) return true;
            // Only exact equality triggers the prompt; any other HP value applies the item at
            // once.
            if (_heroManager.HP == _heroManager.MaxHPValue)
            {
                var parameters = new ConfirmationWindowData()
                {
                    Title = "hero_hp_increase",
                    Message = "add_hp",
                    OkButtonText = UIText.OK,
                    CallAction = () =>
                    {
                        if (_onApplyItem != null) _onApplyItem();
                    },
                    State = ConfirmationWindowData.ConfirmationState.YES_NO
                };

                _windowsManager.Open(WindowId.CONFIRMATION_WINDOW, parameters);
                return true;
            }

            if (_onApplyItem != null) _onApplyItem();

            return true;
        }
    }
}
