/*
 * Compares the hero's level with a required level and queues a hero-experience purchase when the
 * hero is below it, passing along the window to return to. With a required level of 5, a level-4
 * hero queues the purchase and level 5 or above queues nothing. Do returns true in both cases.
 */
using Injection;
using Pirates.Managers.Actions;
namespace Pirates.Managers.Actions
{
    public class ActionCheckHeroLevel : ActionBase
    {
        [Inject]
        private HeroManager _heroManager;

        private int _level;
        private WindowId _windowId;
        private WindowData _windowData;

        public ActionCheckHeroLevel(int level, WindowId windowId = WindowId.UNDEFINED, WindowData windowData = null)
        {
            _level = level;
            _windowId = windowId;
            _windowData = windowData;
        }

        public override bool Do()
        {
            if (_heroManager.Level < _level)
            {
                AddAction(new ActionBuyHeroExperience(_level, _windowId, _windowData));    
            }
            return true;
        }
    }
}
