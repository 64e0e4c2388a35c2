/*
 * Keeps a free list of TBaseEntry objects linked through Next. GetEntry pops the head of that list
 * or creates a new entry, and Dispose or DisposeAll push entries back for reuse.
 */
namespace Locations.Battle
{
    public class TBaseEntriesHolder
    {
        public class TBaseEntry
        {
            public TBaseEntry Next;

            public TBaseEntry ()
            {
            }
        }

        int FEntrySize;
        TBaseEntry FFirstFreeEntry;

        public TBaseEntriesHolder(int AEntrySize)
        {
            FEntrySize = AEntrySize;
        }

        protected object GetEntry()
        {
            TBaseEntry aEntry;
            if (FFirstFreeEntry != null)
                {
                    aEntry = FFirstFreeEntry;
                    FFirstFreeEntry = FFirstFreeEntry.Next;
                }
            else
                {
                    aEntry = new TBaseEntry();
                }

            // Clearing Next detaches the handed-out entry from the remaining free entries.
            aEntry.Next = null;
            return aEntry;
        }

        public void Dispose(TBaseEntry AEntry)
        {
            if (AEntry != null)
                {
                    AEntry.Next = FFirstFreeEntry;
                    FFirstFreeEntry = AEntry;
                }
        }

        public void DisposeAll(TBaseEntry AEnrty)
        {
            if (AEnrty != null)
                {
                    // Walks to the last node of the given chain so the whole chain can be linked
                    // ahead of the existing free entries in one step.
                    var aEntry = AEnrty;
                    while (aEntry.Next != null) aEntry = aEntry.Next;
                    aEntry.Next = FFirstFreeEntry;
                    FFirstFreeEntry = AEnrty;
                }
        }
    }
}
