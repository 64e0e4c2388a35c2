namespace Pirates.Managers.Actions
{
    /// <summary>
    /// What a validated player action is about; the ActionValidate that checks it reads it back.
    /// </summary>
    public abstract class ActionData
    {
    }
}
