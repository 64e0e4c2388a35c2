/*
 * Starts island searches and supplies their radius. SearchIslands builds a MapNavigatorRequest and
 * runs injection on it, so its dependencies are set before the caller reads Data, which starts the
 * actual lookup. GetSearchRadius takes the radius from the level info of the user's first Marquee
 * building. MapNavigatorMarchData is a flat snapshot of a map march.
 */
using Injection;
using Locations;
using Managers;
using Pirates.Types;
using Records;
using System.Linq;
using Pirates.Components;
using Pirates.Utilities;
using Locations.Managers;
using System;
using ArabicSupport;
using Object = UnityEngine.Object;
using Locations.Logics;
using Common;
using Records.Initialization;

namespace Map
{
    public sealed class MapNavigatorManager : Manager
	{
		
		[Injection.Inject]
		private IInjector _injector;
		
		[Injection.Inject]
		private LocationModel _locationModel;

		public MapNavigatorManager()
		{}
		
		public MapNavigatorRequest SearchIslands(MapIslandType islandType, int minLevel, int maxLevel)
		{
			var result = new MapNavigatorRequest(islandType, minLevel, maxLevel);
			_injector.Inject(result);
			return result;
		}

		public int GetSearchRadius()
		{
			// Returns 0 when no user location is loaded or the location has no Marquee building.
			if (_locationModel.User)
			{
				var marqueeBuilding = _locationModel.User.Get<LocationBuildingManager>().GetByType(BuildingType.Marquee).FirstOrDefault();
				if (marqueeBuilding != null)
				{
					return marqueeBuilding.BuildingLevelInfo.radius;
				}
			}
			return 0;
		}
	}

	public sealed class MapNavigatorMarchData
	{
		public int Id;

		public MarchType Type;

		public MarchStatus Status;

		public double CreatedTime;

		public double DurationTime;

		public int? CountResources;

		public int? EnemyId;

		public MapNavigatorMarchData()
		{}

		public MapNavigatorMarchData(MapMarch march)
		{
			Id = march.MarchId;
			Type = march.Type;
			Status = march.Status;
			// Turns elapsed time into a start time on the unscaled clock: at time 500 with 120
			// passed, CreatedTime is 380.
			CreatedTime = TimeManager.unscaledTime - march.PassedTime;
			DurationTime = march.TotalTime;
			CountResources = march.TargetMaxCollectedResourcesCount;
			EnemyId = march.TargetId;
		}
	}
}
