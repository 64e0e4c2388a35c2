/*
 * Moves a boat along one of three waypoint routes, then lands the units it carries toward the clan
 * hall. Callers hand in the route arrays through SetDirections or SetDirectionsForAttack, then
 * call a Move method, which sets the state that Update reads each frame to walk the waypoints and
 * raise the matching arrival event. When its own location loads, the component finds the
 * PirateGuild building, or waits until one is added. ShowAddedUnits starts a coroutine that
 * releases one unit every quarter second and raises BoatFinishedLanding once the list is empty.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;
using Action = System.Action;

#endregion

public class BoatComponent : Locations.Components.LocationObjectComponent
{
   [Inject] private CoordinateConverter          _coordinateConverter;
   [Inject] private LocationPathFinderManager    _pathFinderManager;
   [Inject] private LocationUnitManager          _unitManager;
   [Inject] BoatPointsManager                    _pointmanager;
   [Inject] LocationModel                        _locationModel;
   
   /// <summary>
   /// Gates Update; set by the Move methods and cleared on reaching the last waypoint or on
   /// Dispose.
   /// </summary>
   private bool                    isMove;
   /// <summary>
   /// Index into _currentDirectionPoints of the waypoint being approached; reset to 0 on every new
   /// route and on arrival.
   /// </summary>
   private int                     _currentPoint;
   /// <summary>
   /// Null until the boat first passes a waypoint, so RotationHandler does nothing before then.
   /// </summary>
   private Quaternion?             _targetRotation;
   private Vector3                 _targetPoint;
   private BoatPointsPype          _currentDirection;
   private Transform[]             _currentDirectionPoints;
   private Transform[]             _directionToLandingZone;
   private Transform[]             _directionFromLandingZone;
   private Transform[]             _directionToAttack;
   
   [SerializeField]
   [Range(0.5f, 10f)]
   private float                   _speed                  = 9;
   [Range(0.5f, 20f)]
   [SerializeField]
   private float                   _rotationSpeed          = 0.5f;
   private List<LocationUnit>      _transportedUnits       = new List<LocationUnit>();
   LocationBuildingManager         _buildingManager;
   LocationBuilding                _clanHall;
   private Coroutine               _landingCoroutine;
   
   /// <summary>
   /// Listener objects that back the public events below; the Update switch raises the first two
   /// and LandUnitWithDelay raises the third.
   /// </summary>
   private readonly OneListener<LocationObject> _boatCameToReturnPoint = new OneListener<LocationObject>();
   private readonly OneListener                 _boatCameToLandingZone = new OneListener();
   private readonly OneListener                 _boatFinishedLanding   = new OneListener();

    public event System.Action<LocationObject> BoatCameToReturnPosition
    { 
        add => _boatCameToReturnPoint.Add(value);
        remove => _boatCameToReturnPoint.Remove(value);
    }
    
    public event Action BoatCameToLandingPoint
    { 
        add => _boatCameToLandingZone.Add(value);
        remove => _boatCameToLandingZone.Remove(value);
    }

    public event Action BoatFinishedLanding
    {
        add => _boatFinishedLanding.Add(value);
        remove => _boatFinishedLanding.Remove(value);
    }

  private static readonly PointF UnitLandingFromPoint = new PointF(47.9f, 42f);
  /// <summary>
  /// Static and mutable: SetTo overwrites it before each path search, so every instance shares this
  /// one value.
  /// </summary>
  private static readonly PointF UnitLandingToPoint = new PointF(0, 0);
  /// <summary>
  /// Shared scratch buffer, cleared before each path search.
  /// </summary>
  private static readonly List<Point> TempList = new List<Point>(16);

  protected override void Initialize()
  { 
      // Cancels a landing coroutine left over from earlier use before the component is set up
      // again.
      StopLandingCorotinue();

      DontDestroy = true;

      if (Location != null)
      {
          OnLocationLoaded(Location);
      }
      else
      {
          _locationModel.Loading += OnLocationLoaded;
      }
  }

  private void OnLocationLoaded(Locations.Location location)
  {
      // Other players' locations are ignored and the Loading subscription stays, so the handler
      // runs again on the next load.
      if (!location.IsSelf) return;

      _locationModel.Loading -= OnLocationLoaded;

      _buildingManager = location.Managers.Get<LocationBuildingManager>();
      
      // Pooled list, borrowed here and returned at the end of this method.
      List<LocationBuilding> buildings = ListPool<LocationBuilding>.Pop();
      List<LocationBuilding> targetBuildings = _buildingManager.GetByBuildingId((int)BuildingType.PirateGuild, buildings);

      if (targetBuildings == null || targetBuildings.Count == 0)
      {
          _buildingManager.ADD += OnBuildingAdd;
      }
      else
      {
          // Only the first PirateGuild found is used as the landing target.
          _clanHall = targetBuildings[0];
      }
      
      ListPool<LocationBuilding>.Push(buildings);
  }

  private void OnBuildingAdd(LocationBuilding building)
  {
      if (building.Type == BuildingType.PirateGuild)
      {
          // Unsubscribes after the first guild is added, so later guilds don't replace it.
          _buildingManager.ADD -= OnBuildingAdd;
          _clanHall = building;
      }
  }
  void Update()
    {

      if (!isMove) return;

      // A waypoint counts as reached within 0.5 units.
      if (Vector3.Distance(transform.position, _currentDirectionPoints[_currentPoint].position) < 0.5f)
      {
          if (_currentPoint == _currentDirectionPoints.Length - 1)
          {
              isMove = false;
              // ATTACK_POINT has no case, so reaching the end of the attack route raises no event.
              switch (_currentDirection)
              {
                  case BoatPointsPype.LANDING_POINT:
                      _boatCameToLandingZone.Invoke();
                      break;
                  case BoatPointsPype.RETURN_POINT:
                        _boatCameToReturnPoint.Invoke(this.LocationObject);
                      break;
              }

              _currentPoint = 0;
              return;
          }
          
          _currentPoint++;
          _targetPoint = _currentDirectionPoints[_currentPoint].position;
          // The facing is recomputed only when a waypoint is passed, from the boat's current
          // position toward the next one.
          _targetRotation = Quaternion.LookRotation(_currentDirectionPoints[_currentPoint].position - transform.position);
      }

      // Each frame moves at most deltaTime × _speed; at speed 9 and a 0.02 s frame that is 0.18
      // units, never overshooting the waypoint.
      transform.position = Vector3.MoveTowards(transform.position, _currentDirectionPoints[_currentPoint].position, Time.deltaTime * _speed );
      RotationHandler();
    }

  private void RotationHandler()
  {
      if (!_targetRotation.HasValue) return;
      
      // The blend factor is _rotationSpeed × deltaTime, e.g. 0.5 × 0.02 = 0.01 of the remaining
      // turn per frame, so the boat eases into its heading.
      transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation.Value, _rotationSpeed * Time.deltaTime);
  }

  public void ShowAddedUnits()
    {
        if (_transportedUnits == null) return;

        // A repeated call restarts landing from the current list rather than running two
        // coroutines.
        StopLandingCorotinue();
        
        _landingCoroutine = StartCoroutine(LandUnitWithDelay());
    }

    private IEnumerator LandUnitWithDelay()
    { 
        // Without a clan hall no unit is released; the finish event then fires only if the list is
        // already empty.
        if (_clanHall != null)
        {
            const float RepeatiestTime = 0.25f;
            while (_transportedUnits != null && _transportedUnits.Count != 0)
            {
                yield return new WaitForSeconds(RepeatiestTime);
                // Checked again after the wait because the list may change while the coroutine is
                // suspended.
                if (_transportedUnits != null && _transportedUnits.Count != 0)
                {
                    LocationUnit showedUnit = _transportedUnits.FirstOrDefault();
                    if (showedUnit!=null)
                    {
                        showedUnit.gameObject.SetActive(true);
                        // Aims at the hall's horizontal middle, one full size past its y: a hall
                        // at (10, 20) with size 4 gives (12, 24).
                        UnitLandingToPoint.SetTo(_clanHall.PositionF.x + (_clanHall.SquareSize / 2f), _clanHall.PositionF.y + (_clanHall.SquareSize));
                        TempList.Clear();
                        showedUnit.Mover.Path = _pathFinderManager.Find(UnitLandingFromPoint, UnitLandingToPoint, TempList);
                        // Adds RemoveUnitAfterFinishPath to the unit, then takes it off the list
                        // so the next pass handles the next unit.
                        showedUnit.AddComponent<Locations.Components.RemoveUnitAfterFinishPath>();
                        _transportedUnits.Remove(showedUnit);
                    }
                }
            }
        }

        if (_transportedUnits != null && _transportedUnits.Count == 0)
        {
            _boatFinishedLanding.Invoke();
        }
    }

  public void SetDirections(Transform[] toLandingZone, Transform[] fromLandingZone)
  {
      _directionToLandingZone = toLandingZone;
      _directionFromLandingZone = fromLandingZone;
  }
  
  public void SetDirectionsForAttack(Transform[] attackDirection)
  {
      _directionToAttack = attackDirection;
  }

  public void MoveBoatToLandingZone()
  {
      _currentDirectionPoints = _directionToLandingZone;
      _currentDirection = BoatPointsPype.LANDING_POINT;
      _currentPoint = 0;
      isMove = true;
  }
  
  public void MoveBoatToReturnPosition()
  {
      _currentDirectionPoints = _directionFromLandingZone;
      _currentDirection = BoatPointsPype.RETURN_POINT;
      _currentPoint = 0;
      isMove = true;
  }

  public void MoveBoatToAttackPosition()
  {
      // The attack route changes speed and turn rate for good; no other Move method puts them
      // back. The inspector Range limits don't apply to values set in code.
      _speed = 14;
      _rotationSpeed = 10;
      _currentDirectionPoints = _directionToAttack;
      _currentDirection = BoatPointsPype.ATTACK_POINT;
      _currentPoint = 0;
      isMove = true;
  }

  public void SetBoatToStartReturnPosition()
  {
      // If the manager returns null the boat stays where it is; the same holds in
      // SetBoatToStartGetPosition.
      Transform position = _pointmanager.GetStartReturnPositionAfterSendDonate();
      if (position!=null)
      {
          transform.position = position.position;
      }
  }
  public void SetBoatToStartGetPosition()
  {
      Transform position = _pointmanager.GetStartPositionAfterGetDonate();
      if (position!=null)
      {
          transform.position = position.position;
      }
  }
  public BoatPointsPype CurrentDirection => _currentDirection;
  public bool BoatIsMove => isMove;
  
  public override void Dispose()
  {
      // Stops movement and landing and forgets the hall; route arrays and event subscribers are
      // kept.
      isMove = false;
      _clanHall = null;
      StopLandingCorotinue();
  }

  private void StopLandingCorotinue()
  {
      if (_landingCoroutine != null)
      {
          StopCoroutine(_landingCoroutine);
          // Clearing the handle keeps a later call from stopping a coroutine that has already
          // ended.
          _landingCoroutine = null;
      }
  }
}
