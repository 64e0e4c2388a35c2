/*
 * For a gems requirement, adds a resource check for the required amount, with a path back to the
 * current window and its data. Other requirement items are ignored, and the action always returns
 * true.
 */
using Pirates.Managers.Actions;

namespace Pirates.Managers.RequirementActions
{
    public class ActionRequirementGems : ActionRequirement
    {
        [Injection.Inject] private IWindowsManager _windowsManager;

        public override bool Do()
        {
            if (RequirementItemRecord.id == (int)Types.ResourceType.Gems)
            {

                AddAction(new Actions.ActionCheckAvailableResource(RequirementItemRecord.id, RequirementItemRecord.value, new PathWindow(_windowsManager.CurrentWindow, _windowsManager.CurrentWindowData)));

            }

            return true;
        }
    }
}
