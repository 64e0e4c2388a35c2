/*
 * Opens the buy-and-use window for hero energy, with a progress bar that runs from 0 to the hero's
 * maximum energy and is filled from the current energy. The constructor used decides how the
 * window opens. The mediator constructor passes its mediator to Open. The toStack constructor
 * opens the window through the stacked overload when toStack is true.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;

namespace Map
{
    public class ActionMapOpenAddEnergy : ActionBase
    {
        private readonly BaseWindowMediator _windowMediator;
        private readonly bool _toStack;

        [Inject] private IWindowsManager _windowsManager;
        [Inject] private LocalizationManager _localization;
        [Inject] private HeroManager _heroManager;

        public ActionMapOpenAddEnergy(BaseWindowMediator windowMediator)
        {
            _windowMediator = windowMediator;
        }

        public ActionMapOpenAddEnergy(bool toStack)
        {
            _toStack = toStack;
        }

        public override bool Do()
        {
            // TargetValue is the energy still missing. For example, with Energy 30 and
            // MaxEnergyLevel 100 it is 70. The int casts used for the label and CurrentPoints drop
            // any fractional part.
            BuyAndUseObjectData data = new BuyAndUseObjectData
            {
                Title = _localization.Get(Pirates.UI.UIText.ADD_ENERGY_UP),
                ActionType = Types.ItemActionType.HeroEnergy,
                ResourceID = -1,
                State = ViewState.HeroEnergy,
                ProgressTitle = _localization.Get(Pirates.UI.UIText.HERO_ENERGY_CURRENT),
                ProgressName = ((int) _heroManager.Energy).ToString(),
                MinProgressValue = 0,
                MaxProgressValue = _heroManager.MaxEnergyLevel,
                CurrentPoints = (int) _heroManager.Energy,
                TargetValue = _heroManager.MaxEnergyLevel - _heroManager.Energy
            };

            // Only the toStack constructor with true reaches the first branch. The mediator
            // constructor, or toStack false, takes the mediator overload, and in the toStack-false
            // case the mediator is null.
            if (_windowMediator == null && _toStack)
                _windowsManager.Open(true, WindowId.BUY_AND_USE_OBJECT, data);
            else
                _windowsManager.Open(WindowId.BUY_AND_USE_OBJECT, data, _windowMediator);
                        
            return true;
        }
    }
}
