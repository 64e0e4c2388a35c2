/*
 * Window data for the bonus popup, carrying the buff it describes.
 */
using Pirates.Managers;
using Pirates.UI.Entity;

namespace Pirates.UI.InfoBonusData
{
    public class BonusInfo : WindowData
    {
        public HeroWindowBuffEntity BuffEntity { get; set; }
    }
}
