/*
 * Tells whether a battle member is a user or an NPC.
 */
namespace Locations.Logics
{
    public enum BattleMemeberType
    {
        User,
        Npc,
    }
}
