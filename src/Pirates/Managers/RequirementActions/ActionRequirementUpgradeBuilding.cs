/*
 * Requirement action whose Do queues nothing and returns false.
 */
using Pirates.Managers.Actions;


using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.RequirementActions
{
	public class ActionRequirementUpgradeBuilding : ActionRequirement
	{
		public ActionRequirementUpgradeBuilding ()
		{
		}

		public override bool Do()
		{
			return false;
		}
	}
}
