namespace Locations.Components
{
    /// <summary>
    /// The values IHealth.Set takes in one go.
    /// </summary>
    public struct Health
    {
        public float Current;
        public float Total;
        public int Count;
        public int TotalCount;
    }
}
