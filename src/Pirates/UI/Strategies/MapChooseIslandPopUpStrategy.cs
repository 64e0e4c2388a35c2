/*
 * Shared base for the island choice pop-ups. Initialize(windowData) stores the model and logic and
 * then calls the subclass overload, which rebuilds _elements. GetElements returns that same list,
 * not a copy, so the list reflects later selection changes.
 */
using System.Collections.Generic;
using Pirates.UI.Models;
using Pirates.UI.Windows;

namespace Pirates.UI.Strategies
{
    public abstract class MapChooseIslandPopUpStrategy
    {
        protected MapNavigatorWindowLogic _logic;
        protected MapNavigatorTabModel _navigatorModel;

        protected readonly List<MapChooseIslandItemModel> _elements = new List<MapChooseIslandItemModel>();
        
        public List<MapChooseIslandItemModel> GetElements()
        {
            return _elements;
        }

        /// <summary>
        /// This must run before ProcessClickOnElement, which uses the model and logic stored here.
        /// </summary>
        public void Initialize(MapChooseIslandPopUpWindowData windowData)
        {
            _navigatorModel = windowData.NavigatorModel;
            _logic = windowData.Logic;
            Initialize(_navigatorModel);
        }

        public abstract void Initialize(MapNavigatorTabModel navigatorModel);
        public abstract bool ProcessClickOnElement(MapChooseIslandItemModel model);
    }
}
