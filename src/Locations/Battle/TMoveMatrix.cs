namespace Locations.Battle
{
    /// <summary>
    /// Matrix of int values.
    /// </summary>
    public class TMoveMatrix : TBaseMatrix<int>
    {
        public TMoveMatrix(int x, int y) : base(x, y)
        {
        }

    }
}
