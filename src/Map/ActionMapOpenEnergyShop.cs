/*
 * Reuses the wait-for-own-location flow of its base class, but once the own location is ready it
 * queues an add-energy action instead of opening the default window.
 */
using Pirates.Managers;

namespace Map
{
    public class ActionMapOpenEnergyShop : ActionOpenWindowOnSelfLocation
    {
        private readonly BaseWindowMediator _windowMediator;
        private readonly bool               _toStack;

        public ActionMapOpenEnergyShop()
        {
        }

        public ActionMapOpenEnergyShop(BaseWindowMediator windowMediator)
        {
            _windowMediator = windowMediator;
        }

        public ActionMapOpenEnergyShop(bool toStack)
        {
            _toStack = toStack;
        }

        /// <summary>
        /// A mediator takes priority over the stack flag; with neither, the add-energy action gets
        /// a null mediator, cast so the mediator overload is chosen.
        /// </summary>
        protected override void OpenWindow()
        {
            if (_windowMediator != null)
            {
                AddNewQueue(new ActionMapOpenAddEnergy(_windowMediator));
            }
            else if (_toStack)
            {
                AddNewQueue(new ActionMapOpenAddEnergy(true));
            }
            else
            {
                AddNewQueue(new ActionMapOpenAddEnergy((BaseWindowMediator)null));
            }
        }
    }
}
