/*
 * Hex grid offset layouts: odd or even rows, odd or even columns.
 */
namespace Map
{
    public enum HexCoordType
    {
        OddR,
        EvenR,
        OddQ,
        EvenQ,
    }
}
