/*
 * Shows a clan emblem on the flag component of the pirate guild building. When a guild building is
 * added, its VIEW_UPDATED event is hooked and its view is searched for a FlagShtokComponent, whose
 * emblem is then set from the location's owner clan info. On the player's own location it also
 * follows the player's clan id and clan icon changes, and clears the emblem when the id is zero or
 * less. Dispose drops the cached component and unsubscribes from the player events.
 */
using System.Linq;
using Locations.Components;
using Locations.Managers;
using Pirates;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Logics
{
    public class LocationFlagShtokLogic : LocationLogic
    {
        [Injection.Inject] private LocationBuildingManager _buildingManager;
        [Injection.Inject] private PlayerProfile _player;

        private FlagShtokComponent _flagShtokComponent;

        public LocationFlagShtokLogic()
        {
        }

        protected override void Initialize()
        {
            _buildingManager.ADD += OnBuildingAdd;

            if (Location.IsSelf)
            {
                _player.PlayerInfo.CLAN_ICON += OnClanIconChange;
                _player.PlayerInfo.CLAN_ID += OnClanIdChange;
            }
        }

        private void OnBuildingAdd(LocationBuilding building)
        {
            // Only PirateGuild buildings are tracked; every other building type is ignored.
            if (building.Type == BuildingType.PirateGuild)
            {
                building.VIEW_UPDATED += OnBuildingViewUpdate;
                // Called once directly so that a view that already exists gets its emblem without
                // waiting for the first VIEW_UPDATED.
                OnBuildingViewUpdate(building);
            }
        }

        private void OnBuildingViewUpdate(LocationObject building)
        {
            if (building.LocationObjecView)
            {
                // Passing true also finds inactive children. When none is found, the component
                // cached from an earlier call stays in use.
                var components = building.GetComponentsInChildren<FlagShtokComponent>(true);
                if (components.Any())
                    _flagShtokComponent = components.First();

                if (_flagShtokComponent)
                {
                    var info = Location.LocationInfo.ownerClanInfo;
                    // With no owner clan info, null is passed, which removes the emblem.
                    if (info != null)
                        _flagShtokComponent.ClanGerbChange(info.shieldIcon);
                    else
                        _flagShtokComponent.ClanGerbChange(null);
                }
            }
        }

        private void OnClanIdChange(int id)
        {
            if (_flagShtokComponent == null) return;
            // Any id above zero counts as having a clan, for example 42 shows the player's
            // ClanIcon; 0 or a negative id passes null.
            var haveClan = id > 0;
            if (haveClan)
                _flagShtokComponent.ClanGerbChange(_player.PlayerInfo.ClanIcon);
            else
                _flagShtokComponent.ClanGerbChange(null);
        }

        private void OnClanIconChange(string key)
        {
            if (_flagShtokComponent)
                _flagShtokComponent.ClanGerbChange(key);
        }

        public override void Dispose()
        {
            _flagShtokComponent = null;
            _player.PlayerInfo.CLAN_ID -= OnClanIdChange;
            _player.PlayerInfo.CLAN_ICON -= OnClanIconChange;
        }
    }
}
