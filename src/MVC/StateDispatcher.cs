namespace MVC
{
    /// <summary>
    /// Holds the current state. Setting Current raises EXIT for the state left, then ENTER and
    /// CHANGE for the state entered; Next is the state being entered.
    /// </summary>
    public class StateDispatcher : IStateDispatcher
    {
        private State _current;

        public event OnEventHandler ENTER;
        public event OnEventHandler EXIT;
        public event OnChangeEventHandler CHANGE;

        public virtual State Current
        {
            get { return _current; }
            set
            {
                if (ReferenceEquals(_current, value)) return;
                Next = value;
                if (_current != null && EXIT != null) EXIT(Previous, _current, value);
                Previous = _current;
                _current = value;
                if (ENTER != null) ENTER(Previous, _current, Next);
                if (CHANGE != null) CHANGE(Previous, _current);
            }
        }

        public State Previous { get; private set; }
        public State Next { get; private set; }

        public bool Any(params State[] states)
        {
            return _current != null && _current.Any(states);
        }
    }
}
