/*
 * When a live battle loads and this side is neither replaying nor defending, a builder unit is
 * spawned on each fight building the battle logic reports as upgrading, except bombs and trash,
 * and starts building there. When the fight starts, every builder stops and walks to an entrance
 * beside the first Bastion, with a RemoveUnitAfterFinishPath component attached. Initialize
 * subscribes to Loaded, and OnBattleLoaded subscribes to FightStart. Each handler unsubscribes
 * itself, so each runs at most once.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Locations.Battle;
using Locations.Components;
using Locations.Managers;
using UnityEngine;
using Injection;
using Pirates.Types;

public class LocationBattleBuilderLogic : Locations.Logics.LocationLogic
{
    [Inject]
    private Locations.Logics.LocationBattleLogic _battleLogic;

    [Inject]
    private LocationUnitManager _locationUnitManager;

    [Inject]
    private LocationBuildingManager _buildingManager;
    
    [Inject]
    private LocationPathFinderManager _pathFinderManager;

    private Locations.LocationBuilding _townHall;

    private List<Point> _pathToTownHall = new List<Point>();
    private PointF _townHallEntrance = new PointF(0.0f, 0.0f);

    private List<Locations.LocationBuilder> _builders = new List<Locations.LocationBuilder>();
    
    protected override void Initialize()
    {
        _battleLogic.Loaded += OnBattleLoaded;
    }


    private void OnBattleLoaded()
    {
        _battleLogic.Loaded -= OnBattleLoaded;

        if (!_battleLogic.IsReplay && !_battleLogic.IsDefender)
        {
            _battleLogic.FightStart += OnBattleStart;
            // The first Bastion found stands in for the town hall. If there is none, OnBattleStart
            // leaves the builders as they are.
            _townHall = _buildingManager.GetByType(BuildingType.Bastion).Any() ? _buildingManager.GetByType(BuildingType.Bastion).First() : null;
            SetBuilders();
        }
    }

    private void SetBuilders()
    {
        List<Locations.LocationBuilding> buildingForDestroy = new List<Locations.LocationBuilding>();
        foreach (var building in _buildingManager)
        {
            var fightBuildingComponent = building.GetComponent<FightBuildingComponent>();
            // A building qualifies only if it has a FightBuildingComponent, its object id is
            // marked as an upgrade by the battle logic, and it is neither a bomb nor trash.
            if (fightBuildingComponent != null && _battleLogic.IsUpgrade(fightBuildingComponent.BuildingObjectId) && building.Type != BuildingType.Bomb && building.Type != BuildingType.Trash)
            {
                buildingForDestroy.Add(building);
            }
        }

        foreach (var building in buildingForDestroy)
        {
            // Each builder is spawned at the position of the building it will work on.
            var posBuilder = _locationUnitManager.Add<Locations.LocationBuilder>(building.PositionF);
            
            _builders.Add(posBuilder);

            posBuilder.StartBuild(building, true);
        }
    }

    private void OnBattleStart()
    {
        _battleLogic.FightStart -= OnBattleStart;
        if (_townHall != null)
        {
            // The entrance lies on the far x edge, halfway along y. For a town hall at (10, 20)
            // with SquareSize 4, that is (14, 22).
            _townHallEntrance.x = _townHall.PositionF.x + _townHall.SquareSize;
            _townHallEntrance.y = _townHall.PositionF.y + _townHall.SquareSize/2;
            foreach (var builder in _builders)
            {
                builder.StopBuild();
                // Find writes into the list it is given, so the list is emptied before each
                // builder's search.
                _pathToTownHall.Clear();
                _pathFinderManager.Find(builder.PositionF, _townHallEntrance, _pathToTownHall);
                builder.Mover.Path = _pathToTownHall;
                builder.AddComponent<RemoveUnitAfterFinishPath>();
            }
        }
    }

    private void RemoveAll()
    {
        // This only forgets the builders; it does not remove them from the unit manager.
        _builders.Clear();
    }

    public override void Dispose()
    {
        RemoveAll();
        _townHall = null;
        // Both handlers are removed here in case Dispose runs before either event fires. Removing
        // a handler that was never added has no effect on a C# event.
        _battleLogic.Loaded -= OnBattleLoaded;
        _battleLogic.FightStart -= OnBattleStart;
    }
}
