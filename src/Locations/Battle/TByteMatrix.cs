/*
 * Grid of byte cells built on TBaseMatrix, all zero after creation.
 */
namespace Locations.Battle
{
    public class TByteMatrix : TBaseMatrix<byte>
    {
        public TByteMatrix(int x, int y) : base(x, y)
        {
        }

    }
}
