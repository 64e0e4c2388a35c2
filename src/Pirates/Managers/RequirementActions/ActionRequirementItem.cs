/*
 * Acts only when the record's id is the gems resource. If the stored gems are fewer than required,
 * it queues a confirm prompt and then ActionWaitBuyGems carrying the current window path.
 * Otherwise it queues DecreaseResources for the amount. Any other id queues nothing.
 */
using Pirates.Managers.Actions;


using UnityEngine;
using Pirates.Records;
using Injection;

namespace Pirates.Managers.RequirementActions
{
    public class ActionRequirementItem : ActionRequirement
    { 
        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private IWindowsManager _windowManager;

        public ActionRequirementItem()
        {
        }

        public override bool Do()
        {
            if (RequirementItemRecord.id == (int)Types.ResourceType.Gems)
            {
                // Example: 50 gems required with 30 stored queues the prompt and purchase wait;
                // with 60 stored it queues a decrease of 50.
                if (_itemManager.UserStorage.GetItemValue(RequirementItemRecord.id, 1) < RequirementItemRecord.value)
                {
                    AddAction(new ActionConfirm("not_enough_gems_up", "not_enough_gems"));
                    AddAction(new ActionWaitBuyGems(RequirementItemRecord.value, new PathWindow(_windowManager.CurrentWindow, _windowManager.CurrentWindowData)));
                }
                else
                {
                    AddAction(new DecreaseResources(RequirementItemRecord.id, RequirementItemRecord.value));
                }
            }
            // True is returned for every id, including those where nothing was queued.
            return true;
        }
    }
}
