/*
 * Opens the VIP window for the player's current tier: the gold window when gold is activated and
 * the silver one otherwise. Neither gets window data, and the action then finishes through the
 * base Do.
 */
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionOpenVipWindow : Actions.ActionBase
    {
        [Injection.Inject]
        private VIPManager _vipManager;

        [Injection.Inject]
        private IWindowsManager _windowManager;

        public ActionOpenVipWindow() : base()
        {

        }

        public override bool Do()
        {
            if (_vipManager.IsGoldActivate)
            {
                _windowManager.Open(true, WindowId.VIP_GOLD_WINDOW, null);
            }
            else
            {
                _windowManager.Open(true, WindowId.VIP_SILVER_WINDOW, null);
            }
            return base.Do();
        }



    }
}
