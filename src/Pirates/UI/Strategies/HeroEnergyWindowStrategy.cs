/*
 * Uses the base buy-and-use behaviour unchanged for the hero energy window.
 */
namespace Pirates.UI.Strategies
{
    public sealed class HeroEnergyWindowStrategy : BuyAndUseObjectWindowStrategy
    {
    }
}
