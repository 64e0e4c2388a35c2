/*
 * Validates research. On success it looks up the card's current level in CardManager and queues
 * ActionResearch with the card id, that level and the instant flag. On failure it opens the bonus
 * upgrade window for the card and its category, unless that window is already current. It returns
 * false, so the valid group completes with false.
 */
using Pirates.UI.WindowsData;
using Pirates.Managers.ActionData;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionValidateResearch : ActionValidate
    {
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        [Injection.Inject]
        private CardManager _cardManager;

        public ActionValidateResearch()
        {
        }

        protected override void Valid()
        {
            var actionResearchData = (ActionResearchData)Data;
            // The level is read when validation succeeds, not when the request was made.
            int level = _cardManager.GetLevelById(actionResearchData.CardId);
            AddAction(new ActionResearch(actionResearchData.CardId, level, actionResearchData.Instant));
        }

        protected override bool InvalidProcessed()
        {
            Debug.Log("[ActionValidateResearch][InvalidProcessed]");
            if (_windowsManager.CurrentWindow != WindowId.BONUS_UPGRADE_WINDOW)
            {
                var actionResearchData = (ActionResearchData)Data;
                _windowsManager.Open(WindowId.BONUS_UPGRADE_WINDOW, new BonusUpgradeWindowData(actionResearchData.CardId, actionResearchData.Cathegory, null), true);
            }

            return false;
        }

    }
}
