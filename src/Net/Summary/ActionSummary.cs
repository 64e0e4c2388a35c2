/*
 * One game action: object and action types, object id, param, remaining time, flags.
 */
using Common.Data;
using Pirates.Types;

namespace Net.Summary
{
	public class ActionSummary
	{
		public GameObjectType objectType;

		public GameActionType actionType;

		public int objectId;

		public int param;

		public int remainingTime;

		public bool isMain;

		public bool active;
	}
}
