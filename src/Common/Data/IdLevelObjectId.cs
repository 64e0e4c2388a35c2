/*
 * Serializable record of an id, level and object id.
 */
using System;

namespace Common.Data
{
	[Serializable]
	public class IdLevelObjectId
	{
		public int id;

		public int level;

		public int objectId;
	}
}
