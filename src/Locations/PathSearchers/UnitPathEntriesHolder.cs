/*
 * Free list of UnitPathEntry nodes linked through Next, so paths reuse nodes instead of allocating
 * them. GetEntry takes the head or creates a node, Dispose pushes one node, and DisposeAll splices
 * in a whole chain.
 */
namespace Locations.PathSearchers
{
    public class UnitPathEntriesHolder
    {
        private UnitPathEntry _firstFreeEntry;

        public UnitPathEntry GetEntry()
        {
            UnitPathEntry result;

            if (_firstFreeEntry != null)
            {
                result = _firstFreeEntry;
                _firstFreeEntry = _firstFreeEntry.Next;
            }
            else
            {
                result = new UnitPathEntry();
            }

            // Clears Next so the pool's link never leaks into the caller's list.
            result.Next = null;
            return result;
        }

        public void Dispose(UnitPathEntry value)
        {
            if (value != null)
            {
                value.Next = _firstFreeEntry;
                _firstFreeEntry = value;
            }
        }

        /// <summary>
        /// Walks to the chain's tail, so the chain must end in null; the cost grows with its
        /// length.
        /// </summary>
        public void DisposeAll(UnitPathEntry value)
        {
            if (value != null)
            {
                UnitPathEntry last = value;
                while (last.Next != null) last = last.Next;
                last.Next = _firstFreeEntry;
                _firstFreeEntry = value;
            }
        }

        /// <summary>
        /// Does nothing; pooled entries stay in the list.
        /// </summary>
        public void Clear()
        {
        }
    }
}
