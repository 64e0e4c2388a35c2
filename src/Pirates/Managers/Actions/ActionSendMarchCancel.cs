/*
 * Cancels the given march through the march manager with no callback and finishes at once, without
 * asking for confirmation.
 */
using UnityEngine;
using Map;

namespace Pirates.Managers.Actions
{
	public sealed class ActionSendMarchCancel : ActionBase
	{

		[Injection.Inject]
		private MapUserMarchManager _mapUserMarchManager;

		private readonly int _marchId;
		
		public ActionSendMarchCancel(int marchId)
		{
			_marchId = marchId;
		}

		public override bool Do()
		{
			_mapUserMarchManager.CancelMarch(_marchId, null);
			return true;
		}
	}
}
