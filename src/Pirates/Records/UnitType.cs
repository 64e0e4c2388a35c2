/*
 * Unit kinds numbered implicitly from utNone at zero, so each value equals its position;
 * reordering or inserting members changes every later number.
 */
namespace Pirates.Records
{
    public enum UnitType
    {
        utNone,
        utPirate,
        utArcher,
        utFatso,
        utGrenadier,
        utBerserker,
        utShaman,
        utBouncer,
        utGiant,
        utKeeker,
        utThief,
        utBalloon,
        utHealer,
        utSharkmen,
        utCrabmen,
        utReptile,
        utDragon,
        utGroundHero,
        utAirHero
    }
}
