/*
 * Drives the island type and level choice pop-up from its window data. On show it localizes the
 * title, lets the strategy rebuild its item list and hands that list to the view. Clicks go to the
 * strategy, and the callback runs and the window closes only when the strategy reports a change.
 */
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public sealed class MapChooseIslandTypePopupMediator : LocalizedWindowMediator<MapChooseIslandTypePopupView>
    {
        /// <summary>
        /// The `as` cast gives null when the window was opened with other data, and every use below
        /// dereferences it without a check, so this mediator needs a
        /// MapChooseIslandPopUpWindowData.
        /// </summary>
        private MapChooseIslandPopUpWindowData WindowData => Data as MapChooseIslandPopUpWindowData;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            
            Target.ON_ELEMENT_CLICK += OnElementClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            
            Target.ON_ELEMENT_CLICK -= OnElementClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localizationManager.Get(WindowData.Title);
            // This must run before GetElements, because it clears and refills the list that the
            // view receives.
            WindowData.Strategy.Initialize(WindowData);
            Target.SetData(WindowData.Strategy.GetElements());
        }
        
        private void OnElementClick(MapChooseIslandItemModel model)
        {
            if (WindowData.Strategy.ProcessClickOnElement(model))
            {
                WindowData.Callback();
                Close(false);
            }
        }
    }
}
