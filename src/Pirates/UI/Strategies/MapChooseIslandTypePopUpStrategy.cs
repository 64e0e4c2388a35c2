/*
 * Lists the island types and keeps the model's IslandType in step with clicks; an element's Type
 * is the enum value cast to int.
 */
using System;
using Pirates.UI.Models;

namespace Pirates.UI.Strategies
{
    public sealed class MapChooseIslandTypePopUpStrategy : MapChooseIslandPopUpStrategy
    {
        public override void Initialize(MapNavigatorTabModel navigatorModel)
        {
            _elements.Clear();
            _elements.AddRange(_logic.GetIslandTypes());
            
            foreach (var element in _elements)
            {
                element.IsSelected = (int) _navigatorModel.IslandType == element.Type;
            }
        }

        public override bool ProcessClickOnElement(MapChooseIslandItemModel model)
        {
            // Clicking the type that is already chosen returns false and leaves the model
            // untouched.
            if ((int) _navigatorModel.IslandType == model.Type)
            {
                return false;
            }
            
            _navigatorModel.IslandType = (Map.MapIslandType) model.Type;
            // Clamps the level index to the new type's range: an index of 4, with 3 levels for the
            // new type, becomes min(4, 2) = 2, while a lower index is kept.
            _navigatorModel.IslandLevelIndex = Math.Min(_navigatorModel.IslandLevelIndex, _logic.GetMaxCountLevelsByType(_navigatorModel.IslandType) - 1);
            _navigatorModel.SetChanged();

            foreach (var element in _elements)
            {
                element.IsSelected = (int) _navigatorModel.IslandType == element.Type;
            }

            return true;
        }
    }
}
