/*
 * Keeps idle builders wandering: each gets a path to a random point on the edge of a random
 * non-landscape building, and when that path ends, another follows after a random 0 to 5 s delay.
 * Builders join the wandering by subscribing to their mover's end-of-path event when returned or
 * added, and leave it when attached or removed. The building pool is filled only from the building
 * manager's add and remove events.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Logics;
using Locations.Managers;
using Pirates.Types;
using Tasks;
using UnityEngine;

namespace Locations.Components
{
	public class BehaviorBuildersLogic : LocationLogic
	{
		[Inject]
		private CoordinateConverter _coordinateConverter;

		[Inject]
		private LocationPathFinderManager _pathFinderManager;

		[Inject]
		private LocationBuildingManager _buildingManager;
		
		[Inject]
		private LocationDragManager _locationDragManager;
		
		[Inject]
		private LocationBuildersView _buildersView;

		[Inject]
		private ITaskScheduler _scheduler;

		private readonly Dictionary<int, LocationBuilding> _buildingList = new Dictionary<int, LocationBuilding>();
		
		private static readonly List<LocationBuilding> TempList = new List<LocationBuilding>(64);
		private static readonly List<Point> TempPointList = new List<Point>(16);

		private ITask _coroutine;
		private LocationBuilder _prayingUnit;

		private static readonly PointF TempPoint = new PointF(0, 0);
		private static readonly System.Random Random = new System.Random();

		/// <summary>
		/// Without the builders view or the building manager nothing is subscribed; otherwise
		/// builders already present start wandering at once.
		/// </summary>
		protected override void Initialize()
		{
			if (_buildersView == null || _buildingManager == null)
			{
				return;
			}

			_buildersView.ATTACH += OnAttachBuilder;
			_buildersView.RETURN += OnReturnBuilder;
			_buildersView.ADD_BUILDER += OnReturnBuilder;
			_buildersView.REMOVE_BUILDER += OnBuilderRemove;

			_buildingManager.ADD += OnAddBuilding;
			_buildingManager.REMOVE += OnRemoveBuilding;
			
			TempList.Clear();
			foreach (var builder in _buildersView.Builders)
			{
				OnReturnBuilder(builder);
			}
		}

		private void OnAttachBuilder(LocationBuilder builder)
		{
			RemoveFromRandomMoving(builder);
		}

		private void OnReturnBuilder(LocationBuilder builder)
		{
			AddToRandomMoving(builder);
		}

		/// <summary>
		/// The first path is set before the end-of-path handler is added.
		/// </summary>
		private void AddToRandomMoving(LocationUnit builder)
		{
			SetRandomMoving(builder);
			builder.Mover.OnEndPath += OnBuilderFinishPath;
		}

		private void OnBuilderRemove(LocationBuilder removeBuilder)
		{
			OnAttachBuilder(removeBuilder);
		}

		private void RemoveFromRandomMoving(LocationUnit builder)
		{
			builder.Mover.OnEndPath -= OnBuilderFinishPath;
		}

		private void OnAddBuilding(LocationBuilding building)
		{
			if (!_buildingList.ContainsKey(building.Id) && building.Type != BuildingType.Landscape)
			{
				_buildingList.Add(building.Id, building);
			}
		}

		private void OnRemoveBuilding(LocationBuilding building)
		{
			if (_buildingList.ContainsKey(building.Id))
			{
				_buildingList.Remove(building.Id);
			}
		}

		/// <summary>
		/// Each finished path starts the next wander, until the builder is taken off.
		/// </summary>
		private void OnBuilderFinishPath(LocationUnit builder)
		{
			var randomTimeBeforeMoving = UnityEngine.Random.Range(0f, 5f);
			SetRandomMoving(builder, randomTimeBeforeMoving);
		}

		/// <summary>
		/// With no buildings, or no path found, the builder gets no new path.
		/// </summary>
		private void SetRandomMoving(LocationUnit builder, float delay = 0)
		{
			var building = SelectRandomBuilding();
			if (building && building.BuildingInfo != null)
			{
				var randomPoint = GetRandomUnitPosition(building, TempPoint);
				TempPointList.Clear();
				var buildersPath = _pathFinderManager.Find(builder.PositionF, randomPoint, TempPointList);
				if (buildersPath != null && builder && builder.Mover != null)
				{
					builder.Mover.SetPathAndDelay(buildersPath, null, delay);
				}
			}
		}

		/// <summary>
		/// Uniform pick; ElementAt walks the values up to the index.
		/// </summary>
		private LocationBuilding SelectRandomBuilding()
		{
			if (_buildingList.Count == 0)
			{
				return null;
			}

			var randomIndex = Random.Next(0, _buildingList.Count);
			var building = _buildingList.Values.ElementAt(randomIndex);
			return building;
		}

		/// <summary>
		/// Next's upper bound is exclusive, so the cases are 1 to 4: the midpoints of the near x
		/// and y edges, or points 0.1 inside the far edges. Example: a 4 by 2 building at (10,20)
		/// gives (12,20), (10,21), (12,21.9) or (13.9,21).
		/// </summary>
		private PointF GetRandomUnitPosition(LocationBuilding currentBuilding, PointF result = null)
		{
			// random index 1 - 4
			var randomIndex = Random.Next(1, 4+1);
			if (result == null)
			{
				result = new PointF(0,0);	
			}
			switch (randomIndex)
			{
				case 1:
					result.x = currentBuilding.PositionF.x + currentBuilding.BuildingInfo.size.width / 2;
					result.y = currentBuilding.PositionF.y;
				break;
				
				case 2:
					result.x = currentBuilding.PositionF.x;
					result.y = currentBuilding.PositionF.y + currentBuilding.BuildingInfo.size.height / 2;
				break;
				
				case 3:
					result.x = currentBuilding.PositionF.x + currentBuilding.BuildingInfo.size.width / 2;
					result.y = currentBuilding.PositionF.y + currentBuilding.BuildingInfo.size.height - 0.1f;
				break;
				
				case 4:
					result.x = currentBuilding.PositionF.x + currentBuilding.BuildingInfo.size.width - 0.1f;
					result.y = currentBuilding.PositionF.y + currentBuilding.BuildingInfo.size.height / 2;
				break;
			}
			return result;
		}

		/// <summary>
		/// Aborts the pending task if there is one, unsubscribes from both event sources and
		/// forgets the buildings.
		/// </summary>
		public override void Dispose()
		{
			if(_coroutine != null)
			{
				_coroutine.Abort();
				_coroutine = null;
			}

			if (_buildersView)
			{
				_buildersView.ATTACH -= OnAttachBuilder;
				_buildersView.RETURN -= OnReturnBuilder;
				_buildersView.ADD_BUILDER -= OnReturnBuilder;
				_buildersView.REMOVE_BUILDER -= OnBuilderRemove;
			}
			if (_buildingManager)
			{
				_buildingManager.ADD -= OnAddBuilding;
				_buildingManager.REMOVE -= OnRemoveBuilding;
			}

			_buildingList.Clear();
			_prayingUnit = null;

			base.Dispose();
		}
	}
}
