/*
 * Schedules a main-thread coroutine that waits for the current frame to finish, then calls the
 * static lookups on GameState, LocationState, BuildingType and UnitMovementType. Their return
 * values are not kept.
 */
namespace Pirates.Managers
{
    using Constants;
    using MVC;
    using Types;
    using Locations;
    using Tasks;
    using UI;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using System.Collections;
    using System.Collections.Generic;
    using Injection;
    using Managers;
    using global::Managers;

    public class PreinitializeManager : Manager
    {
        /// <summary>
        /// Set by injection. Initialize reads it, so it must be assigned before Initialize is
        /// called.
        /// </summary>
        [Inject]
        private ITaskScheduler _taskScheduler;
        public PreinitializeManager()
        {
        }

        public void Initialize()
        {
            this._taskScheduler.Execute(Preinitialize(), TaskThreadExecute.Main);
            
        }

        private IEnumerator Preinitialize()
        {
            // Defers the lookups past the end of this frame instead of running them inside
            // Initialize.
            yield return new WaitForEndOfFrame();
            State.GetStates<GameState>();
            State.GetStates<LocationState>();

            ParentType.GetEnums<BuildingType>();
            ParentType.GetEnums<UnitMovementType>();
        }
    }
}
