namespace UnityEngine.UI
{
    /// <summary>
    /// The project's InputField component.
    /// </summary>
    public class InputFieldOverride : InputField
    {
    }
}
