using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Charge all button of a bomb: shown while the bomb needs recharging. The client sends no
    /// recharge request; the server's BuildingsRechargeCommand recharges the bombs.
    /// </summary>
    public class ChargeAllButtonGuiMenuMediator : GuiMenuMediatorBase<ChargeAllButtonGuiMenuView>
    {
        public ChargeAllButtonGuiMenuMediator()
            : base("charge_all")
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
