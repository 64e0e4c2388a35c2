/*
 * Shows and tracks the floating UI controllers for buildings in a location. Each controller handed
 * out by GetUIComponent comes from LocationBuildingUIModel, is recorded in _objInUse and goes back
 * through Dispose(ObjectUIController). The drag events and HideAllBuildingUI switch IsHiden across
 * that list. When a location is selected, the manager subscribes to that location's
 * LocationBuildManager BUILD event, and on each build it wires the building's apply and cancel
 * buttons to that build manager.
 */
using System.Collections.Generic;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using UnityEngine;

using Common.Utilities;
using Locations.Battle;
using Locations.Components;
using Pirates.Records;
using Pirates.Types;

using Pirates.Utilities;
using Logger = Common.Utilities.Logger;

public class LocationBuildingUIManager : LocationManager
{
    [Inject]
    private LocationBuildManager _buildManager;
    [Inject]
    private LocationViewManager _locationViewManager;
    [Inject]
    private LocationDragManager _locationDragManager;
    [Inject]
    private LocationBuildingUIModel _locationBuildingUIModel;
    [Inject]
    private LocationModel _locationModel;
    [Inject]
    private UILinkStorageManager _uiLinkStorageManager;

    /// <summary>
    /// Holds every controller given out by GetUIComponent and not yet passed to
    /// Dispose(ObjectUIController); the drag handlers and HideAllBuildingUI act only on these.
    /// </summary>
    List<ObjectUIController> _objInUse = new List<ObjectUIController>();

    protected override void Initialize()
    {
        if (_locationModel == null)
        {
            Debug.LogErrorFormat("{0} is null.", "_locationModel");
        }
        else
        {
            _locationModel.SelectLocation += SelectLocationion;
        }

        if (_locationDragManager == null)
        {
            Logger.LogWarningFormat("{0} is null.", "LocationDragManager");
        }
        else
        {
            _locationDragManager.START_DRAG += HandleSTART_DRAG;
            _locationDragManager.STOP_DRAG += HandleSTOP_DRAG;
        }

        if (_locationBuildingUIModel == null)
        {
            Logger.LogFormat("<color=red><size=15><b>{0}</b></size></color>",
                              "locationBuildingUIModel is null");
        }
    }

    /// <summary>
    /// The handler is removed from the previous build manager before _buildManager is replaced, so
    /// only the newly selected location's builds reach BuildManagerOnBuild. The injected value is
    /// overwritten here, and a null or destroyed Location is ignored.
    /// </summary>
    private void SelectLocationion(Location obj)
    {
        if (!obj)
        {
            return;
        }

        if (_buildManager != null)
        {
            _buildManager.BUILD -= BuildManagerOnBuild;
        }
        _buildManager = obj.Managers.Get<LocationBuildManager>();
        if (_buildManager == null)
        {
            Debug.LogErrorFormat("{0} is null.", "BuildManager");
        }
        else
        {
            _buildManager.BUILD += BuildManagerOnBuild;
        }
    }

    public override void Dispose()
    {
        if (_buildManager != null)
        {
            _buildManager.BUILD -= BuildManagerOnBuild;
        }

        if (_locationDragManager == null)
        {
            Logger.LogWarningFormat("{0} is null.", "LocationDragManager");
        }
        else
        {
            _locationDragManager.START_DRAG -= HandleSTART_DRAG;
            _locationDragManager.STOP_DRAG -= HandleSTOP_DRAG;
        }

        // This only forgets the tracked controllers; they are not handed back to the model's pool.
        _objInUse.Clear();
    }

    private void BuildManagerOnBuild(LocationBuilding locationBuilding)
    {
        if (locationBuilding == null)
        {
            Debug.LogErrorFormat("{0} is null", locationBuilding);
            return;
        }

        if (locationBuilding.UIController == null)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "UIController is null");
            return;
        }

        // Apply runs the builder check for this building id, with the build manager's apply and
        // cancel handlers as callbacks, then closes the building's buttons whatever the check
        // decides.
        locationBuilding.UIController.InitApplyButton(() =>
        {
            BuilderUtilites.CheckBuilder(locationBuilding.BuildingId, _buildManager.ApplyClickHandler,
                                 _buildManager.Cancel);
            if (locationBuilding.UIController != null)
            {
                locationBuilding.UIController.HideBuildingButtons();
            }
            locationBuilding.RemoveBuildingUI();
        });

        locationBuilding.UIController.InitCancelButton(() =>
        {
            // While the build manager has ignoreCloseButton set, cancel clicks do nothing at all,
            // not even hiding the buttons.
            if (_buildManager.ignoreCloseButton)
                return;
            _buildManager.Cancel();
            if (locationBuilding.UIController != null)
            {
                locationBuilding.UIController.HideBuildingButtons();
            }
            locationBuilding.RemoveBuildingUI();
        });

        locationBuilding.UIController.ShowBuildingButtons();

        // Only new buildings (Level 0) register their apply button in the link storage; a defense
        // building whose defBuildingType equals the cannon value also gets the cannon-specific
        // key.
        if (locationBuilding.IsBuildingNew)
        {
            if (locationBuilding.BuildingInfo.BuildingType == TBuildingType.btDefense && locationBuilding.BuildingInfo.defBuildingType == (int)Locations.Battle.TDefBuildingType.fbtCannon)
            {
                _uiLinkStorageManager.Link(UILinkKey.BuildingUIController_Defence_Cannon_ApplyButton,locationBuilding.UIController.ApplyButton());
            }
            _uiLinkStorageManager.Link(UILinkKey.BuildingUIController_ApplyButton,locationBuilding.UIController.ApplyButton());
        }
    }

    private void HandleSTART_DRAG(DragBuilding[] obj)
    {
        // Every tracked UI is hidden first, then the dragged buildings' own controllers are shown
        // again, so during a drag only the moved buildings keep their UI.
        if (obj == null || obj.Length == 0 || _objInUse == null) return;

        foreach (ObjectUIController itm in _objInUse)
        {
            if (itm)
                itm.IsHiden = true;
        }

        foreach (DragBuilding b in obj)
        {
            if (b.building != null && b.building.UIController != null)
            {
                b.building.UIController.IsHiden = false;
            }
        }
    }

    private void HandleSTOP_DRAG(DragBuilding[] obj)
    {
        // Stopping a drag reveals every tracked controller, including any that were hidden before
        // the drag started.
        if (obj == null || obj.Length == 0 || _objInUse == null) return;

        foreach (ObjectUIController itm in _objInUse)
        {
            if (itm != null && itm.IsHiden)
            {
                itm.IsHiden = false;
            }
        }
    }

    private bool IsBuildingInCollection(BuildingUIController build, DragBuilding[] obj)
    {
        if (obj == null || obj.Length == 0)
        {
            return false;
        }

        foreach (DragBuilding b in obj)
        {
            if (b.building == build.Building)
            {
                return true;
            }
        }
        return false;
    }

    public T GetUIComponent<T>() where T: ObjectUIController
    {
        if (_locationBuildingUIModel == null)
        {
            return null;
        }

        // The model returns a pooled instance when one of type T is free and creates a new one
        // otherwise; null comes back when none can be made.
        var result = _locationBuildingUIModel.GetUI<T>();

        if (result != null)
        {
            _objInUse.Add(result);
            result.SetProgressNormallView();

            // Falls back to Camera.main when there is no view manager or no camera controller.
            result.SetCamera((_locationViewManager == null || _locationViewManager.cameraController == null)
                                 ? Camera.main
                                 : _locationViewManager.cameraController.CurrentCamera);
            result.gameObject.SetActive(true);
        }
        return result;
    }

    public void Dispose(ObjectUIController buildingUI)
    {
        if (_objInUse == null || _objInUse.Count == 0)
        {
            Logger.LogFormat("<color=red><size=15><b>{0}</b></size></color>","not in use check!!!");
        }

        if (buildingUI == null)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "buildingUI is null");
        }

        // The empty-list and null cases are only logged; removal and pooling still run.
        _objInUse.Remove(buildingUI);
        if (_locationBuildingUIModel != null)
            _locationBuildingUIModel.Dispose(buildingUI);
    }

    public void HideAllBuildingUI(bool hide)
    {
        if(_objInUse == null)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "obj in use is null");
            return;
        }

        foreach (ObjectUIController itm in _objInUse)
        {
            // IsHiden is written only when it differs from the requested state.
            if (itm != null && itm.IsHiden != hide)
            {
                itm.IsHiden = hide;
            }
        }
    }
}
