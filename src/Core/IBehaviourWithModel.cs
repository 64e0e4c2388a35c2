namespace Core
{
    /// <summary>
    /// A view that is handed its model from outside.
    /// </summary>
    public interface IBehaviourWithModel<T>
    {
        T Model { set; }
    }
}
