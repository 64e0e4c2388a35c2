/*
 * Per-building training queue: remaining time, last queue id, and queued entries with id, position
 * and quantity.
 */
using System.Collections.Generic;

namespace Common.Data
{
	public class TrainElementsSummary
	{
		public int buildingId;

		public int remainingTime;

		public List<TrainElementSummary> queue;

		public int lastQueueId;
	}

	public class TrainElementSummary
	{
		public int id;

		public int queuePosition;

		public int quantity;
	}
}
