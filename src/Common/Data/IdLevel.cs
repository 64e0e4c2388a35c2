/*
 * Serializable id and level pair; the parameterless constructor leaves both at zero.
 */
using System;

namespace Common.Data
{
	[Serializable]
	public class IdLevel
	{
		public int id;

		public int level;

		public IdLevel ()
		{}

		public IdLevel (int id, int level)
		{
			this.id = id;
			this.level = level;
		}
	}
}
