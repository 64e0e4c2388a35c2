namespace Net
{
    /// <summary>
    /// Typed form of INetCommand that executes with data of type T.
    /// </summary>
    public interface INetCommand<T> : INetCommand
    {
        void Execute(T data);
    }
}
