/*
 * Turns a resource requirement into a queued DecreaseResources step for the record's id and value,
 * then returns true from Do.
 */
using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.Actions
{
    public class ActionRequirementResource : ActionRequirement
    {
        public ActionRequirementResource()
        {
        }

        public override bool Do()
        {
            AddAction(new DecreaseResources(RequirementItemRecord.id, RequirementItemRecord.value));
            return true;
        }
    }
}
