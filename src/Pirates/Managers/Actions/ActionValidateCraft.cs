/*
 * Validates crafting. On success it queues ActionCraft built from ActionCraftData's id, slots and
 * instant flag. On failure it opens the craft window with the CraftManager info for that id,
 * unless that window is already current. It returns false, so the base completes the pending valid
 * group with false.
 */
using Pirates.UI.WindowsData;
using Pirates.Managers.ActionData;

namespace Pirates.Managers.Actions
{
    public class ActionValidateCraft : ActionValidate
    {
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        [Injection.Inject]
        private CraftManager _craftManager;

        public ActionValidateCraft()
        {
        }

        protected override void Valid()
        {
            // Direct cast: Data must be ActionCraftData or this throws.
            var actionCraftData = (ActionCraftData)Data;
            AddAction(new ActionCraft(actionCraftData._id, actionCraftData._slots, actionCraftData._instant));
        }

        protected override bool InvalidProcessed()
        {
            if (_windowsManager.CurrentWindow != WindowId.THING_CRAFT_WINDOW)
            {
                var actionCraftData = (ActionCraftData)Data;
                var craftInfo = _craftManager.GetCraftInfo(actionCraftData._id);
                _windowsManager.Open(WindowId.THING_CRAFT_WINDOW, new ThingCraftWindowData
                {
                    Data = craftInfo
                });
            }

            return false;
        }
    }
}
