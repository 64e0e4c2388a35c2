/*
 * Requirement action that queues ActionCheckAvailableItem with the whole requirement record, then
 * returns true.
 */
using Pirates.Managers.Actions;


using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.RequirementActions
{
    public class ActionRequirementBuyItem : ActionRequirement
    {
        public ActionRequirementBuyItem()
        {
        }

        public override bool Do()
        {
            AddAction(new ActionCheckAvailableItem(RequirementItemRecord));
            return true;
        }
    }
}
