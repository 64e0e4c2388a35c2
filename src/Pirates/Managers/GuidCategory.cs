using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    /// <summary>
    /// The open guides of one object kind (buildings, research, troops), in their order.
    /// </summary>
    public class GuidCategory
    {
        public GameObjectType Category;
        public GuideRecord[] Collection;
    }
}
