namespace InputSystem
{
    /// <summary>
    /// The stage of a touch as TouchProcessor reports it.
    /// </summary>
    public enum Phase
    {
        None,
        Began,
        Move,
        End,
    }
}
