namespace Pirates.Managers
{
    /// <summary>
    /// The С in the type name is Cyrillic; a Latin C spelling names a different type.
    /// </summary>
    public enum TopСharacteristicFilterType
    {
        None,
        Attack,
        Defence,
        Resources
    }
}
