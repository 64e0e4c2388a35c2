using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MVC
{
    /// <summary>
    /// A named state with a value. A state with a parent belongs to the parent's group: it Is the
    /// parent, and == between a state and a group it belongs to is true.
    /// </summary>
    public class State
    {
        private static readonly List<State> States = new List<State>();

        public State(string name, int value, State parent = null)
        {
            Name = name;
            Value = value;
            Parent = parent;
            lock (States)
            {
                States.Add(this);
            }
        }

        public string Name { get; private set; }
        public int Value { get; private set; }
        public State Parent { get; private set; }

        /// <summary>
        /// True for other itself and for each group above this state.
        /// </summary>
        public bool Is(State other)
        {
            for (var state = this; state != null; state = state.Parent)
            {
                if (ReferenceEquals(state, other)) return true;
            }
            return false;
        }

        public bool Any(params State[] states)
        {
            foreach (var state in states)
            {
                if (Is(state)) return true;
            }
            return false;
        }

        /// <summary>
        /// The states of type T (its static fields), made on first use.
        /// </summary>
        public static T[] GetStates<T>() where T : State
        {
            RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            var result = new List<T>();
            lock (States)
            {
                foreach (var state in States)
                {
                    if (state.GetType() == typeof(T)) result.Add((T)state);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The state of type T with the value, or null.
        /// </summary>
        public static T GetState<T>(int value) where T : State
        {
            foreach (var state in GetStates<T>())
            {
                if (state.Value == value) return state;
            }
            return null;
        }

        public static bool operator ==(State left, State right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;
            return left.Is(right) || right.Is(left);
        }

        public static bool operator !=(State left, State right)
        {
            return !(left == right);
        }

        public static implicit operator int(State state)
        {
            return state.Value;
        }

        public override string ToString()
        {
            return Name + ":" + Value;
        }
    }
}
