/*
 * Defines building categories as static instances of ParentType. Each has a name and an integer
 * value from 0 to 5, and the constructor accepts an optional parent, which none of these uses.
 */
using Pirates.Types;

namespace Pirates.Types
{
    public class BuildingCategory : ParentType
    {
        public static BuildingCategory Defence = new BuildingCategory("defence", 0);
        public static BuildingCategory Wall = new BuildingCategory("wall", 1);
        public static BuildingCategory Resource = new BuildingCategory("resource", 2);
        public static BuildingCategory Army = new BuildingCategory("army", 3);
        public static BuildingCategory Decor = new BuildingCategory("decor", 4);
        /// <summary>
        /// All takes value 5, after the five specific categories.
        /// </summary>
        public static BuildingCategory All = new BuildingCategory("all", 5);

        public BuildingCategory(string name, int value, ParentType parent = null)
            : base(name, value, parent)
        {
        }   
    }
}
