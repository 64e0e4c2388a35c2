/*
 * Builds the archipelago map context on a parent context. It installs a configuration processor,
 * an initializer and six view managers covering cells, selection, tooltips, marches, lines and
 * favourites.
 */
using System;
using Context;
using MVC.Configurations;
using MVC.Initializations;

namespace Map
{
    public class MapArchipilagoContext : MapContextBase, IDisposable
    {
        public MapArchipilagoContext(IContext parent) : base(parent)
        {
            Install(
                new ConfigurationProcessor(),
                new InitializeExtension(),
                new MapViewArchipelagoManager(),
                new MapViewArchipelagoSelectedCellManager(),
                new MapViewArchipilagoToolTipManager(),
                new MapViewArchipelagoMarchManager(),
                new MapViewArhipelagoLineManager(),
                new MapViewArhipelagoFavouriteManager()
            );
        }
    }
}
