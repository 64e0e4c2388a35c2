/*
 * Node of a singly linked list of square coordinates, filled by SetUp and reused through
 * CellsQueueEntriesHolder.
 */
namespace Locations
{
  namespace PathSearchers
  {
      public class CellsQueueEntry
      {
          public CellsQueueEntry Next;
          public int X;
          public int Y;

          public void SetUp(int x, int y, CellsQueueEntry next)
          {
              Next = next;
              X = x;
              Y = y;
          }
      }
  }
}
