/*
 * Finds the user's deposit garrisons and wraps one into a progress view. The queries narrow the
 * user's marches to Deposit-type ones, then to those Standing, then to the first whose destination
 * equals the coordinates. The LINQ queries are deferred, so each enumeration reads current march
 * data. DepositMarchInfo reads its march live for timings and collected amounts.
 */
using System.Linq;
using System.Collections.Generic;

namespace Map
{
	public class MapUserDepositManager
	{
		[Injection.Inject]
		private MapUserMarchManager _mapUserMarchManager;
		
		[Injection.Inject]
		private MapMarchManager _mapMarchManager;
		
		[Injection.Inject]
		private MapUserManager _mapUserManager;
		
		[Injection.Inject]
		private PlayerInfo _playerInfo;
		
		public MapUserDepositManager()
		{}
		
		public IEnumerable<MapMarch> GetDepositMarches()
		{
			return _mapMarchManager.User.GetMarches(_playerInfo.UserId).Where(m => m.Type == MarchType.Deposit);
		}
		
		public IEnumerable<MapMarch> GetDepositGarrisons()
		{
			return GetDepositMarches().Where(m => m.Status == MarchStatus.Standing);
		}
		
		public MapMarch GetDepositGarrison(Point coords)
		{
			return GetDepositGarrisons().FirstOrDefault(m => m.To == coords);
		}
		
		public DepositMarchInfo Get(Point coords)
		{
			var march = GetDepositGarrison(coords);
			
			if (march != null)
			{
				return new DepositMarchInfo(march);
			}
			
			// null means no standing deposit march at these coordinates.
			return null;
		}
	}
	
	public class DepositMarchInfo
	{
		private readonly MapMarch _march;
		
		private bool _completed;
		
		public DepositMarchInfo(MapMarch march)
		{
			_march = march;
			_completed = false;
		}
		
		public void Update()
		{
			// Completed latches: once the march leaves garrison status or is disposed, it becomes
			// true and nothing resets it.
			if (!_march.IsGarrisonStatus || _march.Disposed)
			{
				_completed = true;
			}
		}
		
		public bool Completed
		{
			get { return _completed; }
		}
		
		public int MarchId
		{
			get { return _march.MarchId; }
		}
		
		public float Remaining
		{
			get
			{
				// Remaining and Collected split the max by march Progress: a max of 1000 at
				// progress 0.25 gives 250 collected and 750 remaining.
				var max = MaxCollectedResources;
				var collected = max * _march.Progress;
				return max - collected;
			}
		}
		
		public float Collected
		{
			get
			{
				var max = MaxCollectedResources;
				var collected = max * _march.Progress;
				return collected;
			}
		}

		public float RemainingTime
		{
			get { return _march.RemainingTime; }
		}
		
		public float TotalTime
		{
			get { return _march.TotalTime; }
		}

		public float MaxCollectedResources
		{
			get { return _march.TargetMaxCollectedResourcesCount; }
		}
		
		public float Percent
		{
			get { return _march.Progress; }
		}

		public int OwnerId
		{
			get { return _march.Owner.id; }
		}
	}
}
