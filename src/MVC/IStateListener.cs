/*
 * Enter and exit events pass previous, current and next states, while the change event passes only
 * previous and current.
 */
using Common.Events;

namespace MVC
{
    public delegate void OnEventHandler(State previous, State current, State next);
    public delegate void OnChangeEventHandler(State previous, State current);
    public delegate void StateHandlerDelegate(StateEvent stateEvent);

    public interface IStateListener
    {
        event OnEventHandler ENTER;
        event OnEventHandler EXIT;
        event OnChangeEventHandler CHANGE;
    }
}
