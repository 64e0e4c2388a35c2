/*
 * Placed building instance with object id, type id, level, position, remaining hp and remaining
 * shots.
 */
namespace Pirates.Records
{
	public class BuildingSummary
	{
		public int objectId;

		public int id;

		public int level;

        public Point coords;

        /// <summary>
        /// x and y read straight from coords.
        /// </summary>
        public int x
        {
            get
            {
                return coords.x;
            }
        }

        public int y
        {
            get
            {
                return coords.y;
            }
        }

        public int remainingHp;

        public int remainingShots;
	}
}
