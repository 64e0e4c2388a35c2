/*
 * Uses an experience item on the hero, asking for confirmation when the hero is already at max
 * level. The apply step is the callback from the constructor or, when none is given, a default
 * that uses the item through ThingsManager. Do returns true in every path, even while the
 * confirmation window waits for an answer.
 */
using Injection;
using Pirates.UI.WindowsData;
using Pirates.UI;
using Records.Initialization;
using System;

namespace Pirates.Managers.Actions
{
    public class ActionIncreaseHeroExp : ActionBase
    {
        [Inject] protected IWindowsManager _windowsManager;

        [Inject] private ThingsManager _thingsManager;
        [Inject] private HeroManager _heroManager;

        private ItemRecord _itemRecord;

        private Action _onApplyItem;

        public ActionIncreaseHeroExp(ItemRecord record, Action OnApplyItem = null)
        {
            _itemRecord = record;

            _onApplyItem = OnApplyItem;

            if (_onApplyItem == null)
            {
                // Built in the constructor, but it reads the injected ThingsManager only when
                // invoked.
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
            // At max level the item is applied only from the confirmation's accept action;
            // otherwise it is applied right away.
            if (_heroManager.IsMaxLevel)
            {
                var parameters = new ConfirmationWindowData()
                {
                    Title = "add_exp_up",
                    Message = "add_exp",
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
