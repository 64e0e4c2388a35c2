/*
 * Provides a wall-construction surface of temporary walls, previews and a BUILD_WALLS event, yet
 * every method returns without acting. IsPreviewWalls reports false for any id, and Dispose only
 * passes on to the base manager, so calls change no state.
 */
using System;
using Locations;
using Locations.Components;
using Pirates;
using Common.Utilities;
using Locations.Supports;
using Pirates.Types;

namespace Locations.Managers
{
    public class LocationWallConstructorManager : LocationManager 
    {
        public event Action BUILD_WALLS;

        public LocationWallConstructorManager()
        {
        }

        public void CreateTempWalls(Point point)
        {
        }

        public void ShowPreviewWalls(LocationBuilding locationBuilding)
        {
        }

        public void RemovePreviewWalls()
        {
        }

        public void BuildTempWalls()
        {
        }

        public void AddTempWalls(Point point)
        {
        }

        public bool IsPreviewWalls(int id)
        {
            return false;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }

}
