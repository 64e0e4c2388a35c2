/*
 * Validates treating units. On success it queues ActionTreatUnits for the data's units and instant
 * flag straight on the action manager. On failure it opens the treat and resurrection window on
 * its treat tab and returns false.
 */
using UnityEngine;
using Pirates.UI.WindowsData;
using Net;
using Locations;

namespace Pirates.Managers.Actions
{
	public class ActionValidateTreatUnits : ActionValidate
	{
		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject]
		private ServerRequest _serverRequest;

		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private Records.RequirementRecordMap _requirementRecordMap;

		[Injection.Inject]
        private IWindowsManager _windowsManager;


		public ActionValidateTreatUnits()
		{
		}

		protected override void Valid()
		{
			var actionData = (ActionTreatUnitData)Data;

			// Queued through _actionManager directly rather than through this action's AddAction.
			_actionManager.AddAction(new ActionBase[]{new ActionTreatUnits (actionData.Units, actionData.Instant)});
		}

		protected override bool InvalidProcessed()
		{
			var actionData = (ActionTreatUnitData)Data;

			// No current-window check here, so the window is opened on every failed validation.
			_windowsManager.Open(WindowId.TREAT_RESURRECTION, new TreatResurrectionWindowData(actionData.Units, TreatResurrestionTab.TREAT));
			return false;
		}
	}
}
