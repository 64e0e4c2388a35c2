/*
 * Serializable width, height and offset of a location; the parameterless constructor leaves all
 * three at 0, and ToString prints them.
 */
using System;

namespace Locations.Data
{
	[Serializable]
	public class LocationBounds
	{
		public int width;

		public int height;

		public int offset;

		public LocationBounds()
		{
		}

		public LocationBounds(int width, int height, int offset)
		{
			this.width = width;
			this.height = height;
			this.offset = offset;
		}

		public override string ToString()
		{
			return string.Format("Width: {0}, Height: {1}, Offset: {2}", width, height, offset);
		}
	}
}
