/*
 * Takes a rune out of an item slot through RuneManager and then closes the window whose id is
 * stored in the item's TargetID. An item whose ID is -1 first gets a confirmation window, and
 * extraction runs only from its success callback.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public sealed class ActionExtractRune : ActionBase
    {
        [Inject]
        private RuneManager _runeManager;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private LocalizationManager _localizationManager;

        private Item _item;

        public ActionExtractRune(Item item)
        {
            _item = item;
        }

        public override bool Do()
        {
            if (_item.ID == -1)
            {
                _windowsManager.Open(WindowId.CONFIRMATION_WINDOW,
                    new ConfirmationWindowData(_localizationManager.Get("extract_free_up"),
                        _localizationManager.Get("extract_free"), SuccessHandler));
                // In the confirmation path Do returns true at once, before the player answers.
                return true;
            }

            return ExtractRune();
        }

        private void SuccessHandler()
        {
            ExtractRune();
        }

        /// <summary>
        /// The window is closed whether or not RuneManager reports success; that result becomes
        /// Do's return value in the direct path.
        /// </summary>
        private bool ExtractRune()
        {
            bool success = _runeManager.ExtractRune(_item.RuneItem.ObjectId, _item.RuneItem.Id, _item.RuneItem.SlotId,
                _item.ID, _item.Level);
            _windowsManager.Close((WindowId) _item.TargetID);
            return success;
        }
    }
}
