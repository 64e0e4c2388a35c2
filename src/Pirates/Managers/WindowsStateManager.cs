/*
 * Closes all windows on every layer when the game state manager's ENTER event reports BATTLE as
 * the next state. The handler is attached in Initialize, so both injected managers must be set by
 * then.
 */
using Context;
using Injection;
using Managers;
using MVC;
using Pirates.Types;

namespace Pirates.Managers
{
    public class WindowsStateManager : Manager
    {
        [Inject]
        private GameStateManager _gameStateManager;
        [Inject]
        private IWindowsManager _windowsManager;

        protected override void Initialize()
        {
            base.Initialize();     
            _gameStateManager.ENTER += GameStateManagerOnEnter;
        }

        private void GameStateManagerOnEnter(State previous, State current, State next)
        {
            if (next.Is(GameState.BATTLE))
            {
                _windowsManager.CloseAll();
            }
        }
    }
}
