/*
 * A requirement action that only declares an empty constructor and relies wholly on the
 * ActionRequirement base.
 */
using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.Actions
{
    public class ActionRequirementNeedBuilding : ActionRequirement
    {
        public ActionRequirementNeedBuilding()
        {
        }
    }
}
