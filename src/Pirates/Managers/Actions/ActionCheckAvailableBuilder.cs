/*
 * Makes sure a builder is free in an IsSelf location before continuing. If none is free, it picks
 * the builder that finishes soonest and opens the parallel-process window for that builder's
 * building. The window's action type is set from whichever process holds the building, and Do
 * returns false to wait. The action then completes with success when the builder logic reports a
 * free builder. Otherwise it completes when the window is hidden, succeeding only if a builder is
 * free by then.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.UI.WindowsData;
using Pirates.Types;

namespace Pirates.Managers.Actions
{
    public class ActionCheckAvailableBuilder : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private IWindowsManager _windowsManager;

        private LocationBuildingManager _buildingManager;
        private LocationBuilderLogic _builderLogic;
        private LocationUpgradeLogic _upgradeLogic;
        private LocationChangeBuildingTypeLogic _changeTypeLogic;

        public ActionCheckAvailableBuilder()
        {

        }

        public override bool Do()
        {
            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                _builderLogic = location.Logics.Get<LocationBuilderLogic>();
                _upgradeLogic = location.Logics.Get<LocationUpgradeLogic>();
                _changeTypeLogic = location.Logics.Get<LocationChangeBuildingTypeLogic>();
                _buildingManager = location.Managers.Get<LocationBuildingManager>();

	            // Subscribed before the availability check, so it is in place even when a builder
	            // is already free and Do returns true.
	            _builderLogic.CHANGE += OnBuilderLogicChange;

                // Zero or below means every builder is busy.
                if (_builderLogic.Available <= 0)
                {
                    var builder = _builderLogic.GetBuilderWithMinRemainingTime();
                    var building = _buildingManager.Get(builder.ObjectId);
                    var data = new ParallelProcessWindowData
                    {
                        ObjectId = builder.ObjectId,
                        Id = builder.BuildingId,
                        ObjectType = GameObjectType.Building,
                        Level = building.Level,
                        WindowId = WindowId.UNDEFINED,
                        WindowData = new InfoUpgradeWindowData(building, false)
                    };
                    // The type change is checked after the level change, so an object held by both
                    // logics ends up as ChangeType. An object held by neither keeps the default
                    // ActionType.
                    if(_upgradeLogic.Contains(builder.ObjectId)){
                        data.ActionType = GameActionType.ChangeLevel;
                    }

                    if (_changeTypeLogic.Contains(builder.ObjectId))
                    {
                        data.ActionType = GameActionType.ChangeType;
                    }
                    _windowsManager.HIDE += OnHideWindow;
                    _windowsManager.Open(WindowId.PARALLEL_PROCESS, data);
                    // Returns false; the result comes later through Complete from OnHideWindow or
                    // OnBuilderLogicChange.
                    return false;
                }
            }

            return true;
        }

        private void OnHideWindow(WindowId id)
        {
            if (id == WindowId.PARALLEL_PROCESS)
            {
                _windowsManager.HIDE -= OnHideWindow;
                // Success only if a builder freed up meanwhile: Available 1 completes with true,
                // Available 0 completes with false.
                Complete(_builderLogic.Available > 0);
            }
        }

        private void OnBuilderLogicChange()
        {
	        // Ignored while no builder is free. The first change that frees one removes both
	        // handlers and completes with success.
	        if (_builderLogic.Available > 0)
	        {
		        _builderLogic.CHANGE -= OnBuilderLogicChange;
		        _windowsManager.HIDE -= OnHideWindow;
		        Complete(true);
	        }
        }

	    /// <summary>
	    /// Removing both handlers here and in the cancel handler covers completion reached by any
	    /// path. Removing a handler that is already gone is a no-op for standard C# events.
	    /// </summary>
	    protected override void SuccessCompleteHandler()
	    {
		    base.SuccessCompleteHandler();
		    _windowsManager.HIDE -= OnHideWindow;
		    _builderLogic.CHANGE -= OnBuilderLogicChange;
	    }

	    protected override void CancelCompleteHandler()
	    {
		    base.CancelCompleteHandler();
		    _windowsManager.HIDE -= OnHideWindow;
		    _builderLogic.CHANGE -= OnBuilderLogicChange;
	    }
    }
}
