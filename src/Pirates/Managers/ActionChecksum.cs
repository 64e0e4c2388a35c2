/*
 * Adds three child actions in order (base info check, localization check, user init), then hands
 * off to the base Do.
 */
using Injection;
using Net.Summary;

namespace Pirates.Managers
{
	using Actions;

	public class ActionChecksum : ActionBase
	{
		readonly CheckSumsSummary _data;

		public ActionChecksum(CheckSumsSummary data)
		{
			_data = data;
		}
		
		public override bool Do()
		{
			AddAction(new ActionCheckBaseInfo(_data));
			AddAction(new ActionChecksumLocalization());
			AddAction(new ActionChecksumInitUser());

			return base.Do();
		}
	}
}
