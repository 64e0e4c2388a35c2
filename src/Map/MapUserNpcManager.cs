/*
 * Computes buffed march speed and travel time from the user's coordinates to a map point.
 */
using Locations;
using Pirates;
using Records;
using Records.Initialization;
using Pirates.Types;
using Pirates.Managers;

namespace Map
{
	public class MapUserNpcManager
	{
		[Injection.Inject]
		private MapUserManager _mapUserManager;
		
		[Injection.Inject]
		private Pirates.Managers.HeroManager _heroManager;
		
		[Injection.Inject]
		private BuffManager _buffManager;
		
		[Injection.Inject]
		private MapManager _mapManager;
		
		public MapUserNpcManager()
		{}
		
		public float MarchSpeedBuffed(MarchType marchType)
		{
			float s = _heroManager.MarchSpeed;
			s = _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Move, BuffType.Speed, (int)marchType).Calculate(s);
			// The buffed speed is divided by 60 twice, so a buffed 7200 yields 2.
			return s / 60 / 60;
		}
		
		public float GetMarchTime(Point coords, MarchType marchType)
		{
			float distance = _mapManager.Distance(_mapUserManager.Coords, coords);
			// Speed is taken as an Npc march while the time buff below is keyed by marchType;
			// distance 100 at speed 2 gives 50 before that buff.
			float speed = MarchSpeedBuffed(MarchType.Npc);
			float time = distance / speed;
			time = _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Move, BuffType.Time, (int)marchType).Calculate(time);
			return time;
		}
	}
}
