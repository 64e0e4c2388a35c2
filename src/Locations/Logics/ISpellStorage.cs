/*
 * Contract for a spell store keyed by spell id, with add, remove, clear and count operations,
 * owned, total and available amounts, and collections with or without levels.
 */
using Common.Data;
using System.Collections.Generic;

namespace Locations.Logics
{
    public interface ISpellStorage
    {
        List<ItemQuantity> CollectionWithoutLevel { get; }
        List<IdLevelQuantity> Collection { get; }
        int Owned { get; }
        int Total { get; }
        int Available { get; }
        int ObjectId {get;}

        void Add(int spellId, int count = 1);
        void Remove(int spellId, int count = 1);
        void RemoveAll();

        int GetCount(int spellId);
    }
}
