/*
 * Opens the peace treaty window with the apply and cancel callbacks supplied by the caller, and
 * reports completion at once instead of waiting for the player's choice.
 */
using System;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Mediators;

namespace Map
{
    public class ActionMapPeaceTreaty : ActionBase
    {
        private readonly Action _apply;
        private readonly Action _cancel;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        public ActionMapPeaceTreaty(Action apply, Action cancel)
        {
            _apply = apply;
            _cancel = cancel;
        }

        public override bool Do()
        {
            _windowsManager.Open(true, WindowId.MAP_PEACE_TREATY, new MapPeaceTreatyWindowData(_apply, _cancel));
            return true;
        }
    }
}
