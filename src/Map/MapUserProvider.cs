/*
 * Bundles five injected user-side map managers behind read-only properties, so callers need one
 * dependency to reach garrisons, marches, user data, NPC timing and deposits. It holds no logic;
 * each property returns whatever the injector assigned.
 */
namespace Map
{
	public class MapUserProvider
	{
		[Injection.Inject]
		private MapUserDepositGarrisonManager _depositGarrison;

		[Injection.Inject]
		private MapUserMarchManager _mapUserMarchManager;
		
		[Injection.Inject]
		private MapUserManager _userManager;
		
		[Injection.Inject]
		private MapUserNpcManager _mapUserNpcManager;
		
		[Injection.Inject]
		private MapUserDepositManager _mapUserDepositManager;

		public MapUserProvider()
		{

		}

		public MapUserDepositGarrisonManager DepositGarrison
		{
			get { return _depositGarrison; }
		}

		public MapUserMarchManager UserMarchs
		{
			get { return _mapUserMarchManager; }
		}

		public MapUserManager Map
		{
			get { return _userManager; }
		}

		public MapUserNpcManager Npc
		{
			get { return _mapUserNpcManager; }
		}

		public MapUserDepositManager Deposits
		{
			get { return _mapUserDepositManager; }
		}
	}
}
