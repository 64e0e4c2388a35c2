/*
 * Grid of bool cells built on TBaseMatrix, all false after creation.
 */
namespace Locations.Battle
{
    public class TBoolMatrix : TBaseMatrix<bool>
    {
        public TBoolMatrix(int x, int y) : base(x, y)
        {
        }
    }
}
