namespace Net
{
    /// <summary>
    /// A command registered on a NetHandler under a packet key; NetHandler finds its Execute by reflection.
    /// </summary>
    public interface INetCommand
    {
    }

    /// <summary>
    /// Typed form of INetCommand that executes with data of type T.
    /// </summary>
    public interface INetCommand<T> : INetCommand
    {
        void Execute(T data);
    }
}
