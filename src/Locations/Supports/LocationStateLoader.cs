/*
 * Sets a location's state from the type in its summary. A normal location becomes PLAYER_BASE when
 * its id matches the player's user id, and ENEMY_SCOUT otherwise. Types not listed leave the
 * current state unchanged. The player profile is injected, so the loader must be injected before
 * Load.
 */
using Injection;
using Pirates.Types;

namespace Locations.Supports
{
    public class LocationStateLoader
    {
        [Inject] private PlayerProfile _playerProfile;
        private readonly LocationStateManager _stateManager;

        public LocationStateLoader(Location location)
        {
            // The state manager is captured once, at construction.
            _stateManager = location.StateManager;
        }

        public void Load(LocationSummary summary)
        {
            switch (summary.type)
            {
                case LocationType.Normal:
                    if (summary.Id == _playerProfile.PlayerInfo.UserId)
                    {
                        _stateManager.Current = LocationState.PLAYER_BASE;
                    }
                    else
                    {
                        _stateManager.Current = LocationState.ENEMY_SCOUT;
                    }
                    break;
                
                case LocationType.Constructor:
                    _stateManager.Current = LocationState.CONSTRUCTOR;
                    break;
                
                case LocationType.Battle:
                    _stateManager.Current = LocationState.BATTLE;
                    break;
                
                case LocationType.Offline:
                    _stateManager.Current = LocationState.OFFLINE;
                    break;
            }
        }
    }
}
