namespace Core
{
    /// <summary>
    /// A source of change notices that observers subscribe to.
    /// </summary>
    public interface IObservable
    {
        void AddObserver(IObserver observer);
        void RemoveObserver(IObserver observer);
    }
}
