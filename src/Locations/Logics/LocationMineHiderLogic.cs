/*
 * Handles bomb buildings on locations whose type value is 0. On another player's location, bombs
 * are added with their view inactive, and selecting such a hidden bomb is cancelled. On the
 * player's own location, every bomb gets its VIEW_UPDATED hooked once the location loads. Recharge
 * events then switch the bomb's effect between the spent look and the normal look, with a refill
 * sound. Dispose unsubscribes all four handlers whichever branch subscribed them.
 */
using System.Collections.Generic;
using Locations.Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Types;

namespace Locations.Logics
{
    public class LocationMineHiderLogic : LocationLogic
    {
        [Injection.Inject] private LocationBuildingManager _buildingManager;
        [Injection.Inject] private LocationSelectManager _selectManager;
        [Injection.Inject] private AudioManager _audioManager;

        public LocationMineHiderLogic()
        {
        }

        protected override void Initialize()
        {
            // The two branches differ only in IsSelf; for any other location type no event is
            // hooked.
            if (!Location.IsSelf && (int) Location.Type == 0)
            {
                _buildingManager.ADD += BuildingManagerAddHandler;
                _selectManager.BEGAN_SELECT += SelectManagerBeganSelectHandler;
            }
            else if (Location.IsSelf && (int) Location.Type == 0)
            {
                _buildingManager.RECHARGE += BuildingManagerRechargeHandler;
                Location.Loaded += LocationOnLoadedHandler;
            }
        }

        public override void Dispose()
        {
            Location.Loaded -= LocationOnLoadedHandler;
            _buildingManager.RECHARGE -= BuildingManagerRechargeHandler;
            _buildingManager.ADD -= BuildingManagerAddHandler;
            _selectManager.BEGAN_SELECT -= SelectManagerBeganSelectHandler;
            base.Dispose();
        }

        private void LocationOnLoadedHandler(Location location)
        {
            // Bombs are registered on load rather than on ADD, so only bombs present when the
            // location finishes loading get their VIEW_UPDATED hooked.
            List<LocationBuilding> buildings = _buildingManager.GetByType(BuildingType.Bomb);
            foreach (var building in buildings)
            {
                RegisterBuilding(building);
            }
        }

        private void RegisterBuilding(LocationBuilding building)
        {
            building.VIEW_UPDATED += BuildingViewUpdatedHandler;
            // A refresh from registration or from a view update applies the current state without
            // sound.
            UpdateRechargeEffect(building, false);
        }

        private void BuildingViewUpdatedHandler(LocationObject building)
        {
            UpdateRechargeEffect(building as LocationBuilding, false);
        }

        /// <summary>
        /// Raised by the building manager's RECHARGE event; when no flag is passed, the refill
        /// sound plays.
        /// </summary>
        private void BuildingManagerRechargeHandler(LocationBuilding building, bool playSound = true)
        {
            UpdateRechargeEffect(building, playSound);
        }

        private void UpdateRechargeEffect(LocationBuilding building, bool playSound = true)
        {
            // Each link is tested because the building, its view or its effect component may be
            // missing; the bool tests use the Unity object checks.
            if (building &&
                building.Type == BuildingType.Bomb &&
                building.LocationObjecView &&
                building.LocationObjecView.EffectComponent)
            {
                // A bomb that needs recharge shows the effect's Die(true) state; otherwise it
                // shows its normal view and, if asked, plays a sound keyed by BuildingId, for
                // example BuildingId 5 plays "sound_refill_5".
                if (building.NeedRecharge)
                {
                    building.LocationObjecView.EffectComponent.Die(true);
                }
                else
                {
                    building.LocationObjecView.EffectComponent.SetNormalView();
                    if (playSound)
                    {
                        _audioManager.Play("sound_refill_" + building.BuildingId, AudioClipChannel.Sound);
                    }
                }
            }
        }

        private void SelectManagerBeganSelectHandler(LocationSelectManager.BeganSelectEvent beganEvent)
        {
            LocationBuilding building = beganEvent.Target;
            // Cancelling the began-select event stops a hidden bomb, one made inactive by
            // BuildingManagerAddHandler, from being selected.
            if (building && building.Type == BuildingType.Bomb && !building.ActiveView)
            {
                beganEvent.Cancel();
            }
        }

        private void BuildingManagerAddHandler(LocationBuilding building)
        {
            if (building.Type == BuildingType.Bomb)
            {
                building.ActiveView = false;
            }
        }
    }
}
