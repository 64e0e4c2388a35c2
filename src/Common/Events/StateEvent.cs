/*
 * Carries a game-state transition as previous, current and next states. InitializeEvent fills them
 * from positional arguments, and Dispose clears them before handing off to the base event's
 * disposal.
 */
namespace Common.Events
{
    public class StateEvent : global::Events.Event
    {
        /// <summary>
        /// Type strings passed to the constructor to mark which transition stage the event
        /// describes.
        /// </summary>
        public const string EXIT_STATE = "stateEvent.exitState";
        public const string ENTER_STATE = "stateEvent.enterState";
        public const string CHANGE = "stateEvent.change";


        private Pirates.Types.GameState _previous;
        private Pirates.Types.GameState _current;
        private Pirates.Types.GameState _next;

        public StateEvent(string type, object data = null)
            : base(type, data)
        {
        }

        public Pirates.Types.GameState Previous { get { return _previous; } }
        public Pirates.Types.GameState Current { get { return _current; } }
        public Pirates.Types.GameState Next { get { return _next; } }

        public override void Dispose()
        {
            _previous = null;
            _current = null;
            _next = null;

            base.Dispose();
        }

        /// <summary>
        /// Expects at least three arguments in the order previous, current, next; an entry that is
        /// not a GameState becomes null through the as cast.
        /// </summary>
        protected override global::Events.Event InitializeEvent(params object[] args)
        {

            _previous = args[0] as Pirates.Types.GameState;
            _current = args[1] as Pirates.Types.GameState;

            _next = args[2] as Pirates.Types.GameState;

            return this;
        }
    }
}
