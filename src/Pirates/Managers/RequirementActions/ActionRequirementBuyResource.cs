/*
 * Requirement action that queues ActionCheckAvailableResource for the record's resource id and
 * required amount, then returns true.
 */
using Pirates.Managers.Actions;


using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.RequirementActions
{
    public class ActionRequirementBuyResource : ActionRequirement
    {
        public ActionRequirementBuyResource()
        {
        }

        public override bool Do()
        {
            AddAction(new ActionCheckAvailableResource(RequirementItemRecord.id, RequirementItemRecord.value));
            return true;
        }
    }
}
