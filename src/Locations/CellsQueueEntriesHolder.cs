/*
 * Keeps a free list of CellsQueueEntry nodes threaded through their Next fields; it hands nodes
 * out from the head and takes back single nodes or whole chains.
 */
namespace Locations
{
  namespace PathSearchers
  {
      public class CellsQueueEntriesHolder
      {
          private CellsQueueEntry _firstFreeEntry;

          public CellsQueueEntry GetEntry()
          {
              if (_firstFreeEntry == null)
              {
                  return new CellsQueueEntry();
              }
              else
              {
                  CellsQueueEntry result = _firstFreeEntry;
                  _firstFreeEntry = _firstFreeEntry.Next;
                  return result;
              }
          }

          /// <summary>
          /// Overwrites value.Next, so the node must already be unlinked from any list still in
          /// use.
          /// </summary>
          public void Dispose(CellsQueueEntry value)
          {
              if (value != null)
              {
                  value.Next = _firstFreeEntry;
                  _firstFreeEntry = value;
              }
          }

          public void DisposeAll(CellsQueueEntry value)
          {
              if (value != null)
              {
                  CellsQueueEntry entry = value;
                  // Walks to the tail so the whole chain can be spliced in front of the free list,
                  // at the cost of one pass over the chain.
                  while (entry.Next != null)
                  {
                      entry = entry.Next;
                  }

                  entry.Next = _firstFreeEntry;
                  _firstFreeEntry = value;
              }
          }

          public void Clear()
          {
              
          }
      }
  }
}
