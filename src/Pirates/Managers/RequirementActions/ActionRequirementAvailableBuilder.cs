/*
 * Requirement action that queues an ActionCheckAvailableBuilder step and returns true; the check
 * itself happens in that queued action.
 */
using Pirates.Managers.Actions;


using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.RequirementActions
{
    public class ActionRequirementAvailableBuilder : ActionRequirement
    {
        public ActionRequirementAvailableBuilder()
        {
        }

        public override bool Do()
        {
            AddAction(new ActionCheckAvailableBuilder());
            return true;
        }
    }
}
