/*
 * Carries a hero, that hero's item summaries and one slot entity into the item description window;
 * all three are readonly and fixed at construction. AnotherDescriptionDataBuilder reads every one
 * of them to derive ids, levels and requirements.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.Entity;

namespace Pirates.UI.WindowsData
{
    public sealed class AnotherDescriptionThingWindowData : WindowData
    {
        public readonly HeroSummary Hero;
        public readonly HeroItemsSummary HeroItems;
        public readonly HeroSlotEntity Item;

        public AnotherDescriptionThingWindowData(HeroSlotEntity item, HeroSummary hero, HeroItemsSummary heroItems)
        {
            Item = item;
            Hero = hero;
            HeroItems = heroItems;
        }
    }
}
