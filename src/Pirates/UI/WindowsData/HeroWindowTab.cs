namespace Pirates.UI.WindowsData
{
    /// <summary>
    /// The tabs of the hero window, by their index in HeroWindowData.TabIndex (the skills tab is 3).
    /// </summary>
    public enum HeroWindowTab
    {
        Backpack = 0,
        Presets = 1,
        Bonuses = 2,
        Skills = 3
    }
}
