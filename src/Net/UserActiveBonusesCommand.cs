/*
 * Passes a non-null bonus update, made of an owner id and an array of id-time entries, to
 * UserActiveBonusesManager.Parse.
 */
using Pirates.Managers;
using Net.Summary;

namespace Net
{
	public class BonusesUpdateCommand : INetCommand<BonusesUpdateSummary>
	{
		[Injection.Inject]
		private UserActiveBonusesManager _userActiveBonusesManager;

		public void Execute(BonusesUpdateSummary data)
		{
			if (data != null)
			{
				_userActiveBonusesManager.Parse(data);
			}
		}
	}

	public class BonusesUpdateSummary
	{
		public int ownerId;

		public Common.Data.IdTime[] items;
	}
}
