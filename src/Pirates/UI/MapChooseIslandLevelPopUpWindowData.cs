/*
 * Window data for the island level pop-up: it passes the "island_lvl" title key and a new level
 * strategy instance to the shared base.
 */
using Pirates.UI.Models;
using Pirates.UI.Strategies;
using Pirates.UI.Windows;

namespace Pirates.UI
{
    public sealed class MapChooseIslandLevelPopUpWindowData : MapChooseIslandPopUpWindowData
    {
        public MapChooseIslandLevelPopUpWindowData(MapNavigatorTabModel navigatorModel, MapNavigatorWindowLogic logic, MapChooseIslandWindowCallback callback)
        : base("island_lvl", navigatorModel, logic, new MapChooseIslandLevelPopUpStrategy(), callback)
        {
        }
    }
}
