/*
 * Holds, in readonly fields, what an island choice pop-up needs: a localization key for its title,
 * the navigator model the choice edits, the logic that supplies the items, the strategy that
 * builds the list and handles clicks, and the callback to run after a change. The mediator reads
 * these fields, and the strategy copies the model and logic from them when it is initialized.
 */
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Strategies;
using Pirates.UI.Windows;

namespace Pirates.UI
{
    public abstract class MapChooseIslandPopUpWindowData : WindowData
    {
        public readonly string Title;
        public readonly MapNavigatorTabModel NavigatorModel;
        public readonly MapChooseIslandPopUpStrategy Strategy;
        public readonly MapNavigatorWindowLogic Logic;
        public readonly MapChooseIslandWindowCallback Callback;

        public MapChooseIslandPopUpWindowData (
            string title,
            MapNavigatorTabModel navigatorModel,
            MapNavigatorWindowLogic logic,
            MapChooseIslandPopUpStrategy strategy,
            MapChooseIslandWindowCallback callback)
        {
            this.Title = title;
            this.NavigatorModel = navigatorModel;
            this.Strategy = strategy;
            this.Logic = logic;
            this.Callback = callback;
        }
    }
}
