/*
 * Starts creating a march toward a cell, making sure the player's own location is loaded first. Do
 * checks that the target is on the user's server and that a march slot is free, then ApplyCreate
 * begins a march of the matching type in the factory manager. If the factory still needs troops,
 * it shows the no-troops action and ends the factory session; otherwise it opens the march
 * creation window. Without the own location, Do requests it and waits for the Loading event before
 * running again.
 */
using Common.Data;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Mediators;
using Locations;
using UnityEngine;

namespace Map
{
    public class ActionMapOpenMarch : ActionBase
    {
        private readonly MarchCreateType _type;
        private readonly Point _coords;
        private readonly int _serverId;
        private readonly MapFightMode _mode;

        [Injection.Inject]
        private IWindowsManager                 _windowsManager;
        [Injection.Inject]
        private MapUserMarchManager             _mapUserMarchManager;
        [Injection.Inject]
        private MapWorldManager                 _mapWorldManager;
        [Injection.Inject]
        private LocalizationManager             _localization;
        [Injection.Inject]
        private INotificationManager            _notificationManager;
        [Injection.Inject]
        private MapUserMarchFactoryManager      _marchFactoryManager;
        [Injection.Inject]
        private LocationModel                   _locationModel;
        [Injection.Inject]
        private ShieldManager                   _shieldManager;

        private readonly BaseWindowMediator     _mediator;

        public ActionMapOpenMarch(MarchCreateType type, Point coords, int serverId, MapFightMode mode = MapFightMode.User)
        {
            _type = type;
            _coords = coords;
            _serverId = serverId;
            _mode = mode;
        }

        public override bool Do()
        {
            // Once the own location is available the action always completes here, whichever
            // branch below runs.
            if (_locationModel.User)
            {
                // A target on a server other than the user's only produces an error notification.
                if (_mapWorldManager.UserServerId != _serverId)
                {
                    NotifyBaseOnAnotherWorld();
                }
                else if (_mapUserMarchManager.Available > 0)
                {
                    ApplyCreate();
                }
                else
                {
                    AddAction(new ActionOpenMarchLimit());
                }

                return true;
            }

            // Returning false keeps the action pending; LocationModelOnLoading finishes it after
            // the own location loads.
            _locationModel.Loading += LocationModelOnLoading;
            _locationModel.LoadSelfLoacation(false);

            return false;
        }

        private void ApplyCreate()
        {
            switch (_type)
            {
                case MarchCreateType.Attack:
                // Attack, AutoAttack and Storm all begin the same Fight march type.
                case MarchCreateType.AutoAttack:       
                case MarchCreateType.Storm:
                    _marchFactoryManager.Begin(MarchType.Fight, _coords);
                    break;
                case MarchCreateType.Capture:
                    _marchFactoryManager.Begin(MarchType.Deposit, _coords);
                    break;
                case MarchCreateType.Spy:
                    _marchFactoryManager.Begin(MarchType.Scouting, _coords);
                    break;
                case MarchCreateType.Support:
                    _marchFactoryManager.Begin(MarchType.DefenceUnits, _coords);
                    break;
            }

            // End is called after Begin because no creation window will follow to use the started
            // march.
            if (_marchFactoryManager.Factory.NeedTroops)
            {
                AddAction(new ActionNoTroopsToMarch(_type));
                _marchFactoryManager.End();
            }
            else
            {
                _windowsManager.Open(true, WindowId.MARCH_CREATE, new MarchCreateWindowData(_type, _mode));
            }
        }

        private void LocationModelOnLoading(Location location)
        {
            // Loads of other locations are ignored and the handler stays subscribed until the own
            // one arrives.
            if (location.IsSelf)
            {
                _locationModel.Loading -= LocationModelOnLoading;
                // Do runs again now that the location is present, then Complete(true) ends the
                // action left pending earlier.
                Do();
                Complete(true);
            }
        }

        private void NotifyBaseOnAnotherWorld()
        {
            _notificationManager.NotifyError(_localization.Get(UIText.ERR_MAP_OTHER_ARCH));
        }
    }
}
