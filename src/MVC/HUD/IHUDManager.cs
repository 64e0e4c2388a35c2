namespace MVC.HUD
{
    /// <summary>
    /// The HUD manager as linked in the game context ("hudManager").
    /// </summary>
    public interface IHUDManager
    {
    }
}
