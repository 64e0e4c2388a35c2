using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// A model that tells its observers when it changes. SetChanged raises the changed flag and
    /// notifies every observer at once; a view redraws what depends on the flag and clears it
    /// with Commit.
    /// </summary>
    public class Observable : IObservable
    {
        private readonly List<IObserver> _observers = new List<IObserver>();

        public bool IsChanged { get; private set; }

        public void AddObserver(IObserver observer)
        {
            if (observer != null && !_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
        }

        public void RemoveObserver(IObserver observer)
        {
            _observers.Remove(observer);
        }

        public void SetChanged()
        {
            IsChanged = true;
            // A copy, since an observer may subscribe or unsubscribe while it is notified.
            foreach (IObserver observer in _observers.ToArray())
            {
                observer.OnObjectChanged(this);
            }
        }

        public void Commit()
        {
            IsChanged = false;
        }
    }
}
