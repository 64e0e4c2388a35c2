/*
 * An entity type with no fields or behaviour beyond its constructor.
 */
namespace Pirates.UI.Windows
{
    public class ClanRotationEntity
    {
        public ClanRotationEntity() { }
    }
}
