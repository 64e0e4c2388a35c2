/*
 * Grid of ushort cells built on TBaseMatrix, all zero after creation.
 */
namespace Locations.Battle
{
    public class TWordMatrix : TBaseMatrix<ushort>
    {
        public TWordMatrix(int x, int y) : base(x, y)
        {
        }
    }
}
