
/*
 * Holds the localized strings for the VIP level-up popup. The popup's mediator fills it on each
 * show, and the view reads it in SetData.
 */
namespace IncreasingVIPLevelPopup.Data
{
    public class VipLevelEntity : OverrodeOperator
    {
        public string NewSilverVipUp { get; set; }
        public string NewGoldVipUp { get; set; }
        public string YouGot { get; set; }
        public string Lvl { get; set; }
        public string NewVipStatus1 { get; set; }
        public string NewVipStatus2 { get; set; }
        public string Info { get; set; }
        public string CloseButton { get; set; }
    }
}
