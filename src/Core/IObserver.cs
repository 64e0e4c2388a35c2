namespace Core
{
    /// <summary>
    /// Told by an observed Observable that it changed.
    /// </summary>
    public interface IObserver
    {
        void OnObjectChanged(Observable observable);
    }
}
