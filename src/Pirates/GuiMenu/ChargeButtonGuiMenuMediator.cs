using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Charge button of a bomb: shown while the bomb needs recharging. The client sends no
    /// recharge request; the server's BuildingsRechargeCommand recharges the bombs.
    /// </summary>
    public class ChargeButtonGuiMenuMediator : GuiMenuMediatorBase<ChargeButtonGuiMenuView>
    {
        public ChargeButtonGuiMenuMediator()
            : base("charge")
        {
        }

        public override bool IsAvailable()
        {
            return base.IsAvailable() && Building.NeedRecharge;
        }

        protected override void ClickHandler()
        {
        }
    }
}
