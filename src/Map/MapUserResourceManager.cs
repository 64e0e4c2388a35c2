/*
 * Handles resource transfer marches: it sends resources to another user through the map server
 * request and estimates their travel time from designation speed and buffs.
 */
using System.Globalization;
using Locations;
using Pirates;
using Records;
using Records.Initialization;
using Common.Data;
using Pirates.Types;
using Pirates.Managers;

namespace Map
{
	public class MapUserResourceManager
	{
		[Injection.Inject]
		private MapServerRequest _serverRequest;
		
		[Injection.Inject]
		private MapUserManager _mapUserManager;
		
		[Injection.Inject]
		private MapGridManager _gridManager;

		[Injection.Inject]
		private DesignationsRecordMap _designationsRecordMap;
		
		[Injection.Inject]
		private BuffManager _buffManager;
		
		[Injection.Inject]
		private MapManager _mapManager;

		public MapUserResourceManager()
		{}
		
		public void SendResource(int userId, ItemCount[] items)
		{
			// The request carries the user's own server id from MapUserManager along with the
			// target user and the items.
			_serverRequest.mapAddResourcesMarch(_mapUserManager.ServerId, userId, items);
		}
		
		public float GetTimeResourceMarch(Point coords)
		{
			float distance = _mapManager.Distance(_mapUserManager.Coords, coords);
			float time = distance / Speed;
			return _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Move, BuffType.Time, (int)MarchType.ResourcesTransfer).Calculate(time);
		}
		
		public float Speed
		{
			get
			{
				// The designation is parsed on every read with the invariant culture, so its value
				// needs a period decimal separator; float.Parse throws on a non-numeric value.
				var designation = _designationsRecordMap.GetDesignationById("resources_march_speed");
				var speed = float.Parse(designation.value, NumberStyles.Any, CultureInfo.InvariantCulture);
				speed = _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Move, BuffType.Speed, (int)MarchType.ResourcesTransfer).Calculate(speed);
				// As with the NPC march speed, the buffed value is divided by 60 twice.
				return speed / 60 / 60;
			}
		}
	}
}
