/*
 * Manages the location's boats. Initialize creates BOAT_COUNT hidden regular boats plus a captain
 * boat that ferries donated units away, and hooks location selection for battles. In the donation
 * flow, queued units walk one by one to a point near UnitLandingTo. A unit that arrives while the
 * captain boat sits still at its return point is removed at once; otherwise it waits until the
 * boat reaches that point and TakeUnitsOnBoard removes the waiting units. When no unit is queued,
 * walking or waiting, the boat sails to the landing zone and back. In battle locations, the number
 * of obstacle landscapes decides how many attack boats sail in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using UnityEngine;

public class LocationBoatLogic : Locations.Logics.LocationLogic
{
    /// <summary>
    /// This is how many regular boats Initialize creates.
    /// </summary>
    private const int BOAT_COUNT = 1;

    [Inject] 
    private LocationModel _locationModel;

    [Inject]
    private CoordinateConverter _coordinateConverter;

    [Inject] 
    private PopupDonateMenuManager _donateMenuManager;

    [Inject] 
    private BoatPointsManager _pointManager;
    
    [Inject] 
    private LocationBoatManager _boatManager;

    [Inject]
    private LocationPathFinderManager _pathFinder;

    [Inject]
    private LocationUnitManager _unitManager;

    [Inject] 
    private ChatManager _chatManager;
    
    
    
    [SerializeField] 
    private GameObject _boatsContainer;

    [SerializeField]
    private GameObject _boatPrefab;


 

    /// <summary>
    /// The landing handlers dereference _busyBoat, so it must be set while they are subscribed.
    /// BoatFinishedLanding clears it.
    /// </summary>
    private LocationBoat _busyBoat;
    /// <summary>
    /// This is the captain boat that carries donated units away.
    /// </summary>
    private LocationBoat _sendDonateBoat;

    protected Locations.Logics.LocationBattleLogic _battleLogic;

    private List<LocationBoat> _boats = new List<LocationBoat>();
    /// <summary>
    /// These are the idle regular boats. Each is hidden while it sits here.
    /// </summary>
    private List<LocationBoat> _available = new List<LocationBoat>();
    private List<LocationBoat> _busy = new List<LocationBoat>();
    private List<LocationBoat> _attackBoats = new List<LocationBoat>();

    /// <summary>
    /// A donated unit moves through three lists in turn: queued here, walking in
    /// _unitWhoMoveToSendPoint, then waiting in _unitsWhoCameToSendPoint.
    /// </summary>
    private List<LocationUnit> _sendUnits = new List<LocationUnit>();
    private List<LocationUnit> _unitsWhoCameToSendPoint = new List<LocationUnit>();
    private List<LocationUnit> _unitWhoMoveToSendPoint = new List<LocationUnit>();

    /// <summary>
    /// Each walking unit aims at this point with a random y offset.
    /// </summary>
    private static readonly PointF UnitLandingTo    = new PointF( 47.9f, 25 );
    /// <summary>
    /// One shared path buffer is reused by every Find call in MoveUnitsToBoat.
    /// </summary>
    private static readonly List<Point> TempList = new List<Point>();

    protected override void Initialize()
    {
        // Boats are created only when the boat manager is present.
        if (_boatManager)
        {
            for (int counter = 0; counter < BOAT_COUNT; counter++)
            {
                Transform position = _pointManager.GetBoatPosition();

                var addedBoat = _boatManager.Add<LocationBoat>(position, "usual_boat");
                if (addedBoat != null)
                {
                    addedBoat.BoatComponent.SetDirections(_pointManager.GetUnitDonateDirection(), _pointManager.GetUnitReturnDonateDirection());
                    _available.Add(addedBoat);
                    // Regular boats start hidden. SetBoatToStartPosition hides them again after
                    // each trip.
                    addedBoat.gameObject.SetActive(false);
                }
            }

            
            Transform capitanBoatPosition = _pointManager.GetCapitanBoatPosition();
            _sendDonateBoat = _boatManager.Add<LocationBoat>(capitanBoatPosition, "hero_boat");
            if (_sendDonateBoat)
            {
                _sendDonateBoat.BoatComponent.SetDirections(_pointManager.SendUnitDonateDirection(), _pointManager.SendUnitReturnDonateDirection());
            }

            Common.Utilities.Logger.LogError("not implemented");
        }

        _locationModel.SelectLocation += ShowEnemyBoats;
    }


    

    

    /// <summary>
    /// Arrival at the landing point swaps this handler for the finished-landing handler and then
    /// shows the carried units.
    /// </summary>
    private void BoatCameToLendedZone()
    {
        _busyBoat.BoatComponent.BoatCameToLandingPoint -= BoatCameToLendedZone;
        _busyBoat.BoatComponent.BoatFinishedLanding += BoatFinishedLanding;
        _busyBoat.BoatComponent.ShowAddedUnits();
    }

    private void BoatFinishedLanding()
    {
        _busyBoat.BoatComponent.BoatCameToReturnPosition += SetBoatToStartPosition;
        _busyBoat.BoatComponent.MoveBoatToReturnPosition();
        _busyBoat = null;
    }

    /// <summary>
    /// Events from objects that are not LocationBoat are ignored. A returning boat is reset to its
    /// start position, hidden and made available again.
    /// </summary>
    private void SetBoatToStartPosition(LocationObject boat)
    {
        var result = boat as LocationBoat;
        if (result != null)
        {
            result.BoatComponent.BoatCameToReturnPosition -= SetBoatToStartPosition;
            result.BoatComponent.SetBoatToStartGetPosition();
            
            result.gameObject.SetActive(false);

            _available.Add(result);
        }
    }

    /// <summary>
    /// Queued units are only sent once the donate window closes.
    /// </summary>
    public void OnUnitsRemoveDonated(LocationUnit removeUnit)
    {
        _sendUnits.Add(removeUnit);
    }

    public void OnDonateWindowClose()
    {
        if (_sendUnits == null || _sendUnits.Count == 0)
        {
            return;
        }

        // The condition amounts to "the boat is not standing still at its return point". For
        // example, if the direction is RETURN_POINT and the boat is not moving, nothing is
        // subscribed, because OnUnitCameToSendPoint then removes arriving units directly.
        StartCoroutine(MoveUnitsToBoat());
        if (_sendDonateBoat.BoatComponent.CurrentDirection != BoatPointsPype.RETURN_POINT || (_sendDonateBoat.BoatComponent.CurrentDirection == BoatPointsPype.RETURN_POINT && _sendDonateBoat.BoatComponent.BoatIsMove))
        {
            _sendDonateBoat.BoatComponent.BoatCameToReturnPosition += OnBoatCameToReturnPoint;
        }
    }

    private IEnumerator MoveUnitsToBoat()
    {
        while (_sendUnits.Any())
        {
            // There is a 0.15 s gap before each unit, including the first.
            yield return new WaitForSeconds(0.15f);
            // The queue is checked again because it may have been emptied during the wait.
            if (!_sendUnits.Any())
            {
                break;
            }
            LocationUnit unit = _sendUnits.First();
            
            // The int overload of Random.Range excludes the maximum, so the offset is -2 to 2.
            // Target y therefore ranges from 23 to 27.
            int randomYdelta = UnityEngine.Random.Range(-2, 3);
            
            PointF randomWaitingPoint = new PointF(UnitLandingTo.x, UnitLandingTo.y  + randomYdelta);
            TempList.Clear();
            _pathFinder.Find(unit.PositionF, randomWaitingPoint, TempList);
            unit.Mover.Path = TempList;
            unit.Mover.OnEndPath +=  OnUnitCameToSendPoint;
            _unitWhoMoveToSendPoint.Add(unit);
            // The unit moves from the queue to the walking list.
            _sendUnits.Remove(unit);
        }
    }

    private void OnUnitCameToSendPoint(LocationUnit sendedUnit)
    {
        sendedUnit.Mover.OnEndPath -= OnUnitCameToSendPoint;
        _unitWhoMoveToSendPoint.Remove(sendedUnit);
        // If the boat already waits idle at the return point, the unit is removed at once. The
        // last unit, arriving with every list empty, sends the boat off.
        if (_sendDonateBoat.BoatComponent.CurrentDirection == BoatPointsPype.RETURN_POINT && !_sendDonateBoat.BoatComponent.BoatIsMove)
        {
            _unitManager.Remove(sendedUnit.Id);

            if (_unitWhoMoveToSendPoint.Count == 0 && _sendUnits.Count == 0 && _unitsWhoCameToSendPoint.Count == 0)
            {
                _sendDonateBoat.BoatComponent.MoveBoatToLandingZone();
                _sendDonateBoat.BoatComponent.BoatCameToLandingPoint += OnBoatCameToLandingPosition;
            }
        }
        else
        {
            _unitsWhoCameToSendPoint.Add(sendedUnit);
        }
    }

    private void OnBoatCameToReturnPoint(LocationObject boat)
    {
        _sendDonateBoat.BoatComponent.BoatCameToReturnPosition -= OnBoatCameToReturnPoint;
        // With nobody waiting, later arrivals take the idle-boat branch of OnUnitCameToSendPoint
        // instead.
        if (_unitsWhoCameToSendPoint.Count == 0)
        {
            return;
        }
        
        StartCoroutine(TakeUnitsOnBoard());
    }
    
    private IEnumerator TakeUnitsOnBoard()
    {
        // The loop keeps running while units are still queued or walking, so late arrivals are
        // boarded too. When nobody is waiting, it just yields one frame.
        while (_unitsWhoCameToSendPoint.Count != 0 || _sendUnits.Count != 0 || _unitWhoMoveToSendPoint.Count != 0)
        {
            if (_unitsWhoCameToSendPoint.Any())
            {
                // Units are boarded at 0.25 s intervals.
                yield return new WaitForSeconds(0.25f);
                LocationUnit unit = _unitsWhoCameToSendPoint.First();
                unit.Mover.OnEndPath -= OnUnitCameToSendPoint;
                _unitsWhoCameToSendPoint.Remove(unit);
                _unitManager.Remove(unit.Id);
            }
            else
            {
                yield return null;
            }
        }

        if (_unitsWhoCameToSendPoint.Count == 0)
        {
            _sendDonateBoat.BoatComponent.MoveBoatToLandingZone();
            _sendDonateBoat.BoatComponent.BoatCameToLandingPoint += OnBoatCameToLandingPosition;
        }
    }

    /// <summary>
    /// After reaching the landing zone, the boat is reset to the start of its return route and sent
    /// back.
    /// </summary>
    private void OnBoatCameToLandingPosition()
    {
        _sendDonateBoat.BoatComponent.BoatCameToLandingPoint -= OnBoatCameToLandingPosition;
        _sendDonateBoat.BoatComponent.SetBoatToStartReturnPosition();
        _sendDonateBoat.BoatComponent.MoveBoatToReturnPosition();
    }
    
    //batlle
    
    private void ShowEnemyBoats(Locations.Location location)
    {
        if (location.Type != Locations.LocationType.Battle)
        {
            return;
        }

        // The battle logic is stored for SetEnemyBoatsOnLocation.
        _battleLogic = location.Get<Locations.Logics.LocationBattleLogic>();
        Locations.Managers.LocationBuildingManager buildingmanager = location.Managers.Get<Locations.Managers.LocationBuildingManager>();
        var landscapes = buildingmanager.GetByType(Pirates.Types.BuildingType.Landscape);
        if (landscapes == null)
        {
            return;
        }

        int obstCounter = 0;
        foreach (var landscape in landscapes)
        {
            if (landscape.BuildingType == Locations.Battle.TBuildingType.btObstacle)
            {
                obstCounter++;
            }
        }

        // Traced through the checks: 7 obstacles gives 1 boat, 4 to 6 give 2, 2 or 3 give 3, and 0
        // or 1 give 4. Any other count leaves 0, since the last matching check wins.
        int boatCount = 0;
        if (obstCounter == 7)
        {
            boatCount = 1;
        }

        if (obstCounter == 5 || obstCounter == 6 || obstCounter == 4)
        {
            boatCount = 2;
        }

        if (obstCounter == 3 || obstCounter == 2 || obstCounter == 1)
        {
            boatCount = 3;
        }

        if (obstCounter == 0 || obstCounter == 1)
        {
            boatCount = 4;
        }

        SetEnemyBoatsOnLocation(boatCount);
    }

    private void SetEnemyBoatsOnLocation(int boatCount)
    {
        // Replays use the recorded viewpoint, and live battles use this player's role.
        bool isAttacker;
        if (_battleLogic.IsReplay)
        {
            isAttacker = _battleLogic.ViewFromAttacker;
        }
        else
        {
            isAttacker = _battleLogic.IsAttacker;
        }
        
        // The captain position gets an enemy boat when viewed from the attacker, otherwise a hero
        // boat.
        _boatManager.Add<LocationBoat>(_pointManager.GetCapitanBoatPosition(), isAttacker ? "enemy_boat" : "hero_boat");
        for (int i = 0; i < boatCount; i++)
        {
            Transform[] direction = _pointManager.GetAttackDirectionByBoatIndex(i);
            // An index with no direction is skipped, so fewer than boatCount boats may appear.
            if (direction == null || direction.Length == 0)
            {
                continue;
            }

            // The first transform of the route is the spawn point, and the whole route is passed
            // on as the attack path.
            Transform position = direction[0];
            string boatType;
            if (isAttacker)
            {
                // From the attacker's view the first boat is the hero boat and the rest are usual
                // boats. From the defender's view every boat is an enemy boat.
                boatType = i == 0 ? "hero_boat" : "usual_boat";
            }
            else
            {
                boatType = "enemy_boat";
            }
            var addedBoat = _boatManager.Add<LocationBoat>(position, boatType);
            if (addedBoat)
            {
                addedBoat.BoatComponent.SetDirectionsForAttack(_pointManager.GetAttackDirectionByBoatIndex(i));
                _attackBoats.Add(addedBoat);
                addedBoat.BoatComponent.MoveBoatToAttackPosition();
            }
        }
    }

    public override void Dispose()
    {
        _boats.Clear();
        _available.Clear();
        _sendUnits.Clear();
        _unitsWhoCameToSendPoint.Clear();
        _unitWhoMoveToSendPoint.Clear();
        _battleLogic = null;
        _locationModel.SelectLocation -= ShowEnemyBoats;
        if (_busyBoat != null)
        {
            _busyBoat.BoatComponent.BoatFinishedLanding -= BoatFinishedLanding;
            _busyBoat.BoatComponent.BoatCameToLandingPoint -= BoatCameToLendedZone;
            _busyBoat.BoatComponent.BoatCameToReturnPosition -= SetBoatToStartPosition;
            _busyBoat = null;
        }
    }
}
