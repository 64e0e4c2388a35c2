/*
 * Two fight outcome codes held in static fields, which, unlike constants, can still be reassigned.
 */
namespace Pirates.Types
{
    public class FightResultType
    {
        public static int Victory = 0;
        public static int Defeat = 1;
    }
}
