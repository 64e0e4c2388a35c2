/*
 * Uses an energy item on the hero, asking for confirmation when the hero's energy is already at
 * its maximum level. The apply step is either the callback given to the constructor or a default
 * that uses the item by record id and level through ThingsManager. Do returns true in every path,
 * including while the confirmation window is still open.
 */
using Injection;
using Pirates.UI.WindowsData;
using Pirates.UI;
using Records.Initialization;
using System;

namespace Pirates.Managers.Actions
{
    public class ActionIncreaseHeroEnergy : ActionBase
    {
        [Inject] protected IWindowsManager _windowsManager;

        [Inject] private ThingsManager _thingsManager;
        [Inject] private HeroManager _heroManager;
        
        private ItemRecord _itemRecord;
        private Action _onApplyItem;

        public ActionIncreaseHeroEnergy(ItemRecord record, Action OnApplyItem = null)
        {
            _itemRecord = record;
            
            _onApplyItem = OnApplyItem;

            if (_onApplyItem == null)
            {
                // The default lambda reads _itemRecord and _thingsManager only when run, so the
                // injected manager only needs to be present by the time Do calls it.
                _onApplyItem = () => _thingsManager.UseItem(new Item
                {
                    ID = _itemRecord.id,
                    Level = _itemRecord.level
                });
            }
        }

        public override bool Do()
        {
            // Without an injected HeroManager the item is not used and no window opens.
            if (_heroManager == null) return true;


            // At max energy the item is applied only if the player accepts the yes/no
            // confirmation.
            if (_heroManager.IsMaxEnergyLevel)
            {
                var parameters = new ConfirmationWindowData()
                {
                    Title = UIText.ADD_ENERGY_UP,
                    Message = UIText.AddEnergy,
                    OkButtonText = UIText.Apply,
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
