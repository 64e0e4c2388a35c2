/*
 * Exposes the dispatcher's current state as GameState, casting on read and passing writes through.
 */
using MVC;
using Pirates.Types;

namespace Pirates.Managers
{
    public class GameStateManager : StateDispatcher
    {
        public new GameState Current
        {
            get { return (GameState) base.Current; }
            set { base.Current = value; }
        }
    }
}
