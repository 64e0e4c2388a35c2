/*
 * Width, height, offset and prefab name of a fight location layout.
 */
using Pirates;

namespace Locations.Battle
{
	public class FightLocationTemplateRecord
	{
		public int width;
		public int height;
		public int offset;
		public string prefab;
	}
}
