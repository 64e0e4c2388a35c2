namespace Types
{
    /// <summary>
    /// The item ids of the resources shown on the HUD; Premium is the gems.
    /// </summary>
    public enum Static
    {
        Premium = 1,
        Food = 2,
        Wood = 3,
        Iron = 4,
        Stone = 5,
        Gold = 6
    }
}
