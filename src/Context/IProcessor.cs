namespace Context
{
    /// <summary>
    /// Runs over the context's links once they are built: Setup on all processors, then Process.
    /// </summary>
    public interface IProcessor
    {
        void Setup(Link[] links);
        void Process(Link[] links);
    }
}
