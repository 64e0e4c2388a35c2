namespace Commands
{
    /// <summary>
    /// Run by a CommandMapper when the event it is mapped to is dispatched; its [Inject] fields,
    /// the event among them, are filled first.
    /// </summary>
    public interface ICommand
    {
        void Execute();
    }
}
