/*
 * Builds the game's context by passing null to the MVCContext constructor. At construction it
 * installs a thread environment plus timer, task, prefab manager and state extensions.
 */
using MVC;
using Context;
using Environments;
using Tasks;
using MVC.Extensions;

using MVC.Applications;
using Managers;


namespace MVC
{ 
    public class GameContext : MVCContext
    {
        public GameContext() : base(null)
        {
            Install(new ThreadEnvironment(),

                    new TimerExtension(),
                    new TaskExtension(),

                    new MVC.Unity.PrefabManagerExtension(),
                    new StateExtensions()
            );
        }
    }
}
