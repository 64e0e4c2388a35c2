/*
 * Holds a settable current state, readable previous and next states, and listener events.
 */
namespace MVC
{
    public interface IStateDispatcher:IStateListener
    {
        State Current { get; set; }
        State Previous { get; }
        State Next { get; }
    }
}
