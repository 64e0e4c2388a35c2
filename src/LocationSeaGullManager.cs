/*
 * Moves two seagull flocks and one landing spot in response to game state, building drags and
 * selection. On every state change, and once in Start for the current state, battle sends both
 * flocks to their fly-away points and parks the landing spot at the left one. Any other state
 * scares landed gulls, restarts flocking and puts the landing spot on the first Bastion's spawn
 * point. Drag and select events from the current location's managers keep the spot on a moved
 * Bastion and scare the gull sitting there. Start attaches the handlers and OnDestroy removes them
 * from the same cached managers.
 */
using Locations;
using Locations.Managers;
using MVC;
using Pirates.Managers;
using Pirates.Types;
using System;
using System.Collections.Generic;
using UnityEngine;
using Injection;
using Common.Utilities;

using Logger = Common.Utilities.Logger;

public class LocationSeaGullManager : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Fly-away targets for the two flocks; the left one is also where the landing spot is parked.
    /// </summary>
    [SerializeField] private Transform     _leftFlyAwayPoint;
    [SerializeField] private Transform     _rightFlyAwayPoint;
    [SerializeField] private FlockController _leftFlockController;
    [SerializeField] private FlockController _rightFlockController;
    [SerializeField] private LandingSpotController _leftLadingSpotController;
    [SerializeField] private LandingSpotController _rightLadingSpotController;
    /// <summary>
    /// The single landing spot placed over the Bastion; scaring releases the gull that occupies it.
    /// </summary>
    [SerializeField] private LandingSpot     _landingPointTownHall;

    private LocationBuildingManager _locationBuildingManager;
    private LocationDragManager _locationDragManager;
    private LocationSelectManager _locationSelectManager;
    [Inject]
    private LocationModel _locationModel;
    [Inject]
    private GameStateManager _gameStateManager;
    #endregion

    #region Unity methods
    void Start()
    {
        if (_gameStateManager != null)
        {
            _gameStateManager.CHANGE += HandleOnChange;
            // Applies the current state right away instead of waiting for the next CHANGE.
            HandleOnChange(_gameStateManager.Previous, _gameStateManager.Current);
        }
        if (_locationModel && _locationModel.Current)
        {
            // These managers come from the location that is current at Start and are cached, so
            // OnDestroy unsubscribes from the same instances.
            _locationDragManager = _locationModel.Current.Get<LocationDragManager>();
            if (_locationDragManager)
            {
                _locationDragManager.START_DRAG += HandleDRAG;
                // One handler serves start, move and stop, so the landing spot follows a dragged
                // Bastion on every drag update.
                _locationDragManager.DRAG += HandleDRAG;
                _locationDragManager.STOP_DRAG += HandleDRAG;
            }
            _locationSelectManager = _locationModel.Current.Get<LocationSelectManager>();
            if (_locationSelectManager)
            {
                _locationSelectManager.BEGAN_SELECT += HandleBEGAN_SELECT;
            }
        }
    }

    private void OnDisable()
    {
        // Parks the landing spot at the left fly-away point while disabled, the same placement
        // used in battle.
        if (_landingPointTownHall && _leftFlyAwayPoint)
        {
            _landingPointTownHall.transform.position = _leftFlyAwayPoint.position;
        }
    }

    private void OnDestroy()
    {
        if (_gameStateManager != null)
        {
            _gameStateManager.CHANGE -= HandleOnChange;
        }
        if (_locationDragManager)
        {
            _locationDragManager.START_DRAG -= HandleDRAG;
            _locationDragManager.DRAG -= HandleDRAG;
            _locationDragManager.STOP_DRAG -= HandleDRAG;
        }
        if (_locationSelectManager)
        {
            _locationSelectManager.BEGAN_SELECT -= HandleBEGAN_SELECT;
        }
    }

    #endregion

    #region Methods
    private void HandleOnChange(State previous, State current)
    {
        if (IsWar(current))
        {
            FlyAway();
            SetFarPosition();
        }
        else
        {
            // Scaring first empties the landing spots before the flocks resume and the spot
            // returns to the Bastion.
            ScareAllGuls();
            FreeFly();
            SetLandingPosition();
        }
    }

    private bool IsWar(State current)
    {
        // Only GameState.BATTLE counts; every other state takes the peaceful branch.
        return current == GameState.BATTLE;
    }

    private void FlyAway()
    {
        if (!this._leftFlockController || !this._rightFlockController || !this._leftFlyAwayPoint || !this._rightFlyAwayPoint)
        {
            return;
        }
        this._leftFlockController.FlyAway(this._leftFlyAwayPoint.position);
        this._rightFlockController.FlyAway(this._rightFlyAwayPoint.position);
        // Gulls still sitting on landing spots are released too, so none stay behind when the
        // flocks leave.
        ScareAllGuls();
    }

    private void ScareAllGuls()
    {
        if (_leftLadingSpotController)
        {
            _leftLadingSpotController.ScareAll();
        }
        if (_rightLadingSpotController)
        {
            _rightLadingSpotController.ScareAll();
        }
    }

    private void FreeFly()
    {
        if (!this._leftFlockController || !this._rightFlockController)
        {
            return;
        }
        this._leftFlockController.FlyAgain();
        this._rightFlockController.FlyAgain();
    }

    private void SetFarPosition()
    {
        if (!this._landingPointTownHall || !this._leftFlyAwayPoint)
        {
            return;
        }
        this._landingPointTownHall.transform.position = this._leftFlyAwayPoint.position;
    }
    
    private void SetLandingPosition()
    {
        if (!this._landingPointTownHall)
        {
            return;
        }

        Location location = this._locationModel.Current;
        if (!location)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "location is null");
            return;
        }

        this._locationBuildingManager = location.Get<LocationBuildingManager>();
        if (!this._locationBuildingManager)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "building manager is null");
            return;
        }
        
        // Only the first Bastion from GetByType is used. A null or empty list, or a missing view,
        // leaves the spot where it is.
        List<LocationBuilding> bastions = this._locationBuildingManager.GetByType(BuildingType.Bastion);
        if (bastions == null
            || bastions.Count == 0
            || !bastions[0]
            || !bastions[0].LocationObjecView)
        {
            return;
        }
        this.SetLandingPosition(bastions[0]);
    }

    private void SetLandingPosition(LocationBuilding townHall)
    {
        if (!townHall 
            || !townHall.LocationObjecView
            || !townHall.LocationObjecView.SpawnPoint)
        {
            return;
        }
        // The spot moves to the building view's SpawnPoint, not to the building's own transform.
        this._landingPointTownHall.transform.position = townHall.LocationObjecView.SpawnPoint.position;
    }

    private void SetActiveGulls(FlockController _folkController, bool active)
    {
        if (!_folkController)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_folkController is null");
            return;
        }
        // Toggles each roamer's _model GameObject and skips missing entries; the flock controllers
        // themselves keep running.
        foreach (FlockChild item in _folkController._roamers)
        {
            if (!item
                || !item._model)
            {
                continue;
            }
            item._model.SetActive(active);
        }
    }

    public void HideAllGulls()
    {
        SetActiveGulls(_leftFlockController, false);
        SetActiveGulls(_rightFlockController, false);
    }

    public void ShowAllGulls()
    {
        SetActiveGulls(_leftFlockController, true);
        SetActiveGulls(_rightFlockController, true);
    }

    public void ScareSeaGull()
    {
        if (!_landingPointTownHall)
        {
            return;
        }

        if (!_landingPointTownHall)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "landing spot is null");
            return;
        }
        // Frees whichever flock child currently occupies the landing spot.
        _landingPointTownHall.ReleaseFlockChild();
    }
    #endregion

    #region EventHandlers

    private void HandleBEGAN_SELECT(LocationSelectManager.BeganSelectEvent obj)
    {
        if (obj == null)
        {
            return;
        }
        // Only selecting a Bastion disturbs the gull; other buildings are ignored.
        if (obj.Target && obj.Target.Type == BuildingType.Bastion)
        {
            ScareSeaGull();
        }
    }

    private void HandleDRAG(DragBuilding[] obj)
    {
        if (obj == null)
        {
            return;
        }
        // Acts on the first Bastion in the array only: it moves the spot to that building, scares
        // the gull there and returns.
        foreach (DragBuilding item in obj)
        {
            if (!item.building)
            {
                continue;
            }
            if (item.building.Type == BuildingType.Bastion)
            {
                SetLandingPosition(item.building);
                ScareSeaGull();
                return;
            }
        }
    }
    #endregion
}
