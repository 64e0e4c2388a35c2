/*
 * Places a landmark marker for each favourite map cell, but only on the user's own server. Every
 * CHANGE from the favourite manager disposes all markers and rebuilds them from the current
 * collection. Each marker loads a colour-specific view chosen by the favourite's index, and it
 * moves to the cell's world position whenever that view finishes loading.
 */
using System.Collections.Generic;
using Injection;
using MVC.Initializations;
using UI;
using Utilities;
using UnityEngine;

namespace Map
{
    public class MapViewArhipelagoFavouriteManager : IInitialize
    {
        [Inject]
        private MapWorldManager _mapWorldManager;
        [Inject]
        private MapFavoriteManager _mapFavoriteManager;
        [Inject]
        private MapViewManager _mapViewManager;
        [Inject]
        private MapConverter _mapConverter;
        [Inject]
        private IInject _inject;
        
        /// <summary>
        /// Every marker currently built; Clear empties it before each rebuild.
        /// </summary>
        private readonly List<ViewLoader> _markers = new List<ViewLoader>();

        protected override void Initialize()
        {
            base.Initialize();
            // On any other server, no handler is attached and no markers are built.
            if (_mapWorldManager.IsUserServer)
            {
                _mapFavoriteManager.CHANGE += MapFavoriteManagerOnChange;
                UpdateFavourites();
            }
        }

        private void UpdateFavourites()
        {
            // Rebuilds from scratch each time rather than diffing the collection.
            Clear();
            foreach (var favorite in _mapFavoriteManager.Collection)
            {
                var view = _mapViewManager.Instantiate<ViewLoader>();
                _markers.Add(view);
                view.name = "Favourite "+favorite.coords;
                _inject.Inject(view);
                view.ResetLocalPosition = true;
                // Each time this marker's view finishes loading, its position is set from this
                // favourite's coordinates.
                view.VIEW_UPDATED += loader => view.transform.position = _mapConverter.ToWorldVector3(favorite.coords);
                // An index outside the five colours loads no view, but the marker is still kept
                // and added to the favourite layer.
                switch ((FavouriteIndex) favorite.index)
                {
                    case FavouriteIndex.Blue:
                        view.LoadView("map_landmark_blue");
                        break;
                    case FavouriteIndex.Red:
                        view.LoadView("map_landmark_red");
                        break;
                    case FavouriteIndex.Green:
                        view.LoadView("map_landmark_green");
                        break;
                    case FavouriteIndex.Yellow:
                        view.LoadView("map_landmark_yellow");
                        break;
                    case FavouriteIndex.Violet:
                        view.LoadView("map_landmark_violet");
                        break;
                }
                _mapViewManager.AddToFavourite(view);
            }
        }
        /// <summary>
        /// Disposes each marker and returns it to MapViewManager.
        /// </summary>
        private void Clear()
        {
            foreach (var item in _markers)
            {
                item.Dispose();
                _mapViewManager.Dispose(item);
            }
            _markers.Clear();
        }

        private void MapFavoriteManagerOnChange()
        {
            UpdateFavourites();
        }

        /// <summary>
        /// The CHANGE handler is unsubscribed on disposal.
        /// </summary>
        public override void Dispose()
        {
            _mapFavoriteManager.CHANGE -= MapFavoriteManagerOnChange;
            Clear();
        }

    }
}
