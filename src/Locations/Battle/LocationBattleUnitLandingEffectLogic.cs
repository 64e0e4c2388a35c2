/*
 * Plays a unit's landing animation and shows a timed effect at the unit's position. Each effect
 * object comes from a static stack and takes its prefab and factory from this logic, then asks the
 * factory for a view in Start. Every logic tick can move live effects to their units, and it
 * returns expired effects to the factory and the stack while compacting the list in place. Dispose
 * releases any effects still running.
 */
using System.Collections.Generic;
using Locations.Logics;
using Pirates;
using Supports;
using UnityEngine;

namespace Locations.Battle
{
    public class LocationBattleUnitLandingEffectLogic : LocationLogic
    {
        [Injection.Inject] LocationPrefabFactory _factory;

        public GameObject Prefab;

        /// <summary>
        /// Active effects in start order. During a tick, entries are nulled and squeezed out rather
        /// than removed one by one.
        /// </summary>
        private readonly List<UnitLandingEffect> _collection = new List<UnitLandingEffect>();
        
        /// <summary>
        /// When false, ShowLanding does nothing at all, not even the landing animation.
        /// </summary>
        [SerializeField]
        private bool _enabled = true;
        
        /// <summary>
        /// When false, an effect stays where the unit was at Start. When true, it follows the
        /// unit's transform on each tick.
        /// </summary>
        [SerializeField]
        private bool _updatePosition;
        
        /// <summary>
        /// Effect lifetime, limited to 1..5 in the inspector. An effect started at TimeManager.time
        /// 20 with a value of 5 expires on the first tick at or after 25.
        /// </summary>
        [Range(1, 5)] public float time = 5.0f;

        private class UnitLandingEffect : System.IDisposable
        {
            public GameObject Prefab;
            public LocationPrefabFactory Factory;
            private Transform _view;
            private float _finishTime;
            private Transform _unit;

            public float RemainingTime
            {
                get { return Mathf.Max(0, _finishTime - TimeManager.time); }
            }

            /// <summary>
            /// The view goes back to the factory under the prefab's name, the same key Start used
            /// to create it.
            /// </summary>
            public void Dispose()
            {
                Factory.Dispose(Prefab.name, _view);
                Factory = null;
                Prefab  = null;
                _view   = null;
                _unit   = null;
            }

            public void Start(LocationUnit unit, float time)
            {
                if (unit == null)
                {
                    return;
                }
                
                _unit           = unit.transform;
                _finishTime     = TimeManager.time + time;
                _view           = Factory.Instantiate<Transform>(Prefab.name, Prefab);
                Update();
            }

            public void Update()
            {
                if (_view != null && _unit != null)
                {
                    _view.position  = _unit.position;
                }
            }
        }
        
        /// <summary>
        /// Shared by every instance of this logic. The 16 is only the starting capacity; the stack
        /// grows as needed.
        /// </summary>
        private static readonly Stack<UnitLandingEffect> Pool = new Stack<UnitLandingEffect>(16);
        
        /// <summary>
        /// Plays the unit's landing animation and starts a timed landing effect tracked in _collection.
        /// </summary>
        public void ShowLanding(LocationUnit unit)
        {
            if (unit && Initialized && _enabled)
            {
                unit.AnimationComponent.LandingAnimation();

                // Prefab and factory are set on every reuse because Dispose cleared them.
                var effect = Pool.Count > 0 ? Pool.Pop() : new UnitLandingEffect();
                effect.Prefab = Prefab;
                effect.Factory = _factory;
                effect.Start(unit, time);
                _collection.Add(effect);
            }
        }
        

        public override void Dispose()
        {
            foreach (var instance in _collection)
            {
                if (instance != null)
                {
                    instance.Dispose();
                }
            }

            _collection.Clear();

            LogicTick -= LogicTickHandler;
        }

        protected override void Initialize()
        {
            LogicTick += LogicTickHandler;
        }

        private void LogicTickHandler()
        {
            // Compacts in one pass. Expired effects are disposed, pooled and nulled, live ones
            // slide down to index to, and null slots are skipped. For [A expired, B live, C live],
            // A is dropped, B moves to 0, C moves to 1, and to ends at 2.
            var count = _collection.Count;

            var from = 0;
            var to = 0;
            while (from < count)
            {
                var instance = _collection[from];
                if (instance != null)
                {
                    if (_updatePosition)
                    {
                        instance.Update();
                    }
                    if (instance.RemainingTime <= 0)
                    {
                        instance.Dispose();
                        Pool.Push(instance);
                        _collection[from] = null;
                    }
                    else
                    {
                        if(from != to)
                        {
                           _collection[to] = instance;
                           _collection[from] = null; 
                        }
                        to++;
                    }
                }

                from++;
            }

            // Count is read again so any entries past the loop's original range are also shifted
            // down. The tail is then cut, for example RemoveRange(2, 1) in the case above.
            if (from != to)
            {
                count = _collection.Count;
                while (from < count)
                {
                    _collection[to] = _collection[from];
                    from++;
                    to++;
                }

                _collection.RemoveRange(to, count - to);
            }
        }
    }

}
