/*
 * Contract for a unit store keyed by unit id, with add, remove, clear and count operations, size
 * totals, and unit collections with or without levels.
 */
using Common.Data;
using System.Collections.Generic;

namespace Locations.Logics
{
	public interface IArmyCamp
	{
		int ObjectId { get; }
		int UnitsCount { get; }
		int TotalSize { get; }
		int CurrentSize { get; }
		int AvailableSize { get; }

		void Add(int unitId, int count = 1);
		void Remove(int unitId, int count = 1);
		void RemoveAll();

		List<ItemQuantity> CollectionWithoutLevel { get; }

		int GetUnitCount(int unitId);

		List<IdLevelQuantity> Collection(List<IdLevelQuantity> result = null);
	}
}
