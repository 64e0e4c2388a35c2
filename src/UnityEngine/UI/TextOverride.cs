namespace UnityEngine.UI
{
    /// <summary>
    /// The project's Text component.
    /// </summary>
    public class TextOverride : Text
    {
    }
}
