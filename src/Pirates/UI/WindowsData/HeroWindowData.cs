/*
 * Window data that carries the tab the hero window opens on.
 */
namespace Pirates.UI.WindowsData
{
    public class HeroWindowData : BaseWindowData
    {
        public int TabIndex;
    }
}
