/*
 * Serializable record of an id, level, count and object id.
 */
using System;

namespace Common.Data
{
	[Serializable]
	public class IdLevelCountObjectId
	{
		public int id;

		public int level;

		public int count;

		public int objectId;
	}
}
