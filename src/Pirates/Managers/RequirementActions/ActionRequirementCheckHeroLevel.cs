/*
 * Queues ActionCheckHeroLevel with the record's value as the required level and returns true.
 */
using Pirates.Managers.Actions;


using UnityEngine;
using Pirates.Records;
using Injection;

namespace Pirates.Managers.RequirementActions
{
    public class ActionRequirementCheckHeroLevel : ActionRequirement
    {
        [Inject]
        protected IWindowsManager _windowsManager;

        public ActionRequirementCheckHeroLevel()
        {
        }

        public override bool Do()
        {
            // The current window and its data are captured when Do runs, not when the queued check
            // executes.
            AddAction(new ActionCheckHeroLevel(RequirementItemRecord.value, _windowsManager.CurrentWindow, _windowsManager.CurrentWindowData));
            return true;
        }
    }
}
