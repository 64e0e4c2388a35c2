/*
 * Window data for the island type pop-up: it passes the "island_type" title key and a new type
 * strategy instance to the shared base.
 */
using Pirates.UI.Models;
using Pirates.UI.Strategies;
using Pirates.UI.Windows;

namespace Pirates.UI
{
    public sealed class MapChooseIslandTypePopUpWindowData : MapChooseIslandPopUpWindowData
    {
        public MapChooseIslandTypePopUpWindowData (MapNavigatorTabModel navigatorModel, MapNavigatorWindowLogic logic, MapChooseIslandWindowCallback callback)
            : base("island_type", navigatorModel, logic, new MapChooseIslandTypePopUpStrategy(), callback)
        {
        }
    }
}
