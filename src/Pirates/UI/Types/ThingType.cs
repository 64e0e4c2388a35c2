/*
 * Thing categories with explicit values: THING 0, RELIC 1, PITH 2.
 */
namespace Pirates.UI.Types
{
    public enum ThingType
    {
        THING = 0,
        RELIC = 1,
        PITH = 2
    }
}
