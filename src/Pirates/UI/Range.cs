namespace Pirates.UI
{
    /// <summary>
    /// A run of island levels for the navigator: the first level and how many follow it.
    /// </summary>
    public struct Range
    {
        public int from;
        public int count;

        public Range(int from, int count)
        {
            this.from = from;
            this.count = count;
        }
    }
}
