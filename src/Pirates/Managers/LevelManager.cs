/*
 * Routes research level operations to one controller per research kind and republishes their
 * level-up events. The constructor creates the unit, spell, mode and hero item controllers and
 * subscribes to each controller's OnLevelUp, forwarding the kind and id to this manager's own
 * OnLevelUp. Every public method looks up the controller for the requested kind and delegates;
 * kinds without a controller get a fallback result. Dispose unsubscribes and empties the map,
 * after which every call takes the fallback path.
 */
using System;
using System.Collections.Generic;
using Locations.Managers;
using UI;

namespace Pirates.Managers
{
    public class LevelManager : global::Managers.Manager
    {

        /// <summary>
        /// One controller per research kind, filled in the constructor and emptied by Dispose.
        /// </summary>
        private Dictionary<Types.ResearchType, ResearchLevelController> _levels;

        /// <summary>
        /// Backs OnLevelUp; subscribers get the research kind and the id that leveled up.
        /// </summary>
        private readonly OneListener<Types.ResearchType, int> _onLevelUp = new OneListener<Types.ResearchType, int>();

        public event Action<Types.ResearchType, int> OnLevelUp
        {
            add
            {
                this._onLevelUp.Add(value);
            }
            remove
            {
                this._onLevelUp.Remove(value);
            }
        }

        public LevelManager()
        {
            this._levels = new Dictionary<Types.ResearchType, ResearchLevelController>();
            _levels.Add(Types.ResearchType.Unit, new UnitResearchLevelController());
            _levels.Add(Types.ResearchType.Spell, new SpellResearchLevelController());
            _levels.Add(Types.ResearchType.Mode, new ModeResearchLevelController());
            _levels.Add(Types.ResearchType.HeroItem, new HeroItemResearchLevelController());

            foreach (KeyValuePair<Types.ResearchType,ResearchLevelController> keyValuePair in this._levels)
            {
                keyValuePair.Value.OnLevelUp+= this.ValueOnLevelUp;
            }
        }

        private void ValueOnLevelUp(Types.ResearchType researchType, int id)
        {
            // Forwards a controller's level-up unchanged to this manager's subscribers.
            if (this._onLevelUp != null) this._onLevelUp.Invoke(researchType, id);
        }

        public int GetLevel(Types.ResearchType type, int id)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type,out controller);
            if (controller != null)
            {
                return controller.GetLevel(id);
            }
            // A kind with no controller reads as level 1, not 0.
            return 1;
        }

        public void LevelUp(Types.ResearchType type, int id)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            // Unknown kinds are ignored here, as in StartLevelUp, Finish and SetLevel.
            if (controller != null)
            {
                controller.LevelUp(id);
            }            
        }

        public float GetTime(Types.ResearchType type, int id)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            if (controller != null)
            {
                return controller.GetTime(id);
            }
            // A kind with no controller reports a time of zero.
            return 0;
        }

        public void StartLevelUp(Types.ResearchType type, int id)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            if (controller != null)
            {
                controller.Start(id);
            }   
        }

        public void Finish(Types.ResearchType type, int id)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            if (controller != null)
            {
                controller.Finish(id);
            }   
        }

        public void SetLevel(Types.ResearchType type, int id, int level)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            if (controller != null)
            {
                controller.SetLevel(id, level);
            }
        }

        public string GetResearchIcon(Types.ResearchType type, int id)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            if (controller != null)
            {
                return controller.GetResearchIcon(id);
            }
            // Null means no controller handles the kind.
            return null;
        }

        public ResearchLevelController GetControllerByType(Types.ResearchType type)
        {
            ResearchLevelController controller;
            this._levels.TryGetValue(type, out controller);
            if (controller != null)
            {
                return controller;
            }
            // Returns null for kinds without a controller instead of throwing.
            return null;
        }

        public override void Dispose()
        {
            foreach (KeyValuePair<Types.ResearchType, ResearchLevelController> keyValuePair in this._levels)
            {
                // Unsubscribing before clearing means the controllers no longer call back into
                // this manager.
                keyValuePair.Value.OnLevelUp -= this.ValueOnLevelUp;
            }
            _levels.Clear();
        }

        public void Reset()
        {
            // Reset is passed to every controller; the map itself and the subscriptions stay as
            // they are.
            foreach (KeyValuePair<Types.ResearchType, ResearchLevelController> keyValuePair in this._levels)
            {
               keyValuePair.Value.Reset();
            }
        }
    }
}
