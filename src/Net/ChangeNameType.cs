/*
 * Which name is being changed: user, hero, base or clan.
 */
namespace Net
{
    public enum ChangeNameType
    {
        UserName,
        HeroName,
        BaseName,
        ClanName
    }
}
