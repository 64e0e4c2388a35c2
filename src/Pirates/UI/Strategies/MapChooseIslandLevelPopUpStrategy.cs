/*
 * Lists the levels of the currently chosen island type and marks the one whose Type equals the
 * model's IslandLevelIndex, so here an element's Type is a level index.
 */
using Pirates.UI.Models;

namespace Pirates.UI.Strategies
{
    public sealed class MapChooseIslandLevelPopUpStrategy : MapChooseIslandPopUpStrategy
    {
        /// <summary>
        /// When called from the base Initialize, the parameter and _navigatorModel are the same
        /// object.
        /// </summary>
        public override void Initialize(MapNavigatorTabModel navigatorModel)
        {
            _elements.Clear();
            _elements.AddRange(_logic.GetIslandLevels(navigatorModel.IslandType));
            
            foreach (var element in _elements)
            {
                element.IsSelected = _navigatorModel.IslandLevelIndex == element.Type;
            }
        }

        public override bool ProcessClickOnElement(MapChooseIslandItemModel model)
        {
            // Clicking the level that is already selected returns false, so the mediator neither
            // runs the callback nor closes.
            if (_navigatorModel.IslandLevelIndex == model.Type)
            {
                return false;
            }

            _navigatorModel.IslandLevelIndex = model.Type;
            _navigatorModel.SetChanged();
            
            foreach (var element in _elements)
            {
                element.IsSelected = _navigatorModel.IslandLevelIndex == element.Type;
            }

            return true;
        }
    }
}
