/*
 * Draws aim markers on battle targets. Each marker is a pooled object that loads an aim prefab,
 * parents the instance to a location object and follows that object's logic center. Markers sit in
 * one dictionary keyed by object id. The show methods create an entry when none exists and call
 * Reset to restart its timer and animation. Every logic tick moves each marker, and those whose
 * time is up are disposed, unlisted and pooled. Hero markers never run out, so they stay until
 * HideHeroTarget, battle end or Dispose.
 */
using System.Collections.Generic;
using Locations.Logics;
using MVC;
using Pirates;
using Pirates.Records;
using UnityEngine;
using Supports;

namespace Locations.Battle
{
    public class LocationBattleUnitAimTargetLogic : LocationLogic
    {
        [Injection.Inject] private CoordinateConverter _converter;

        [Injection.Inject] private Location _location;

        [Injection.Inject] private LocationBattleLogic _battleLogic;

        [Injection.Inject] private LocationFightLogic _fightLogic;
        [Injection.Inject] private MVC.Unity.IPrefabManager _prefabManager;

        public GameObject aimPrefab;

        /// <summary>
        /// Hero markers are keyed by the attacker's id and unit markers by the target's id. The
        /// same key is passed to Initialize, so Id removes the right entry when the marker expires.
        /// </summary>
        private readonly Dictionary<int, UnitTargetAim> _collectionByObjectId = new Dictionary<int, UnitTargetAim>();

        /// <summary>
        /// Lifetime given to Reset on every show. With 1.0, a marker shown at TimeManager.time 10
        /// gets finish time 11 and has RemainigTime 0.6 at 10.4, so it expires on the first tick at
        /// or after 11.
        /// </summary>
        public float time = 1.0f;

        private class UnitTargetAim : System.IDisposable
        {
            private GameObject _view;
            private MVC.Unity.PrefabResult _asset;
            private float _finishTime;
            private CoordinateConverter _converter;
            private string _prefabName;
            private int _id;
            private LocationObject _target;
            private Location _location;
            private MVC.Unity.IPrefabManager _prefabManager;

            public virtual float RemainigTime
            {
                get { return Mathf.Max(0, _finishTime - TimeManager.time); }
            }

            public int Id
            {
                get { return _id; }
            }
            
            /// <summary>
            /// Only stores references. The prefab is first requested in Reset, which relies on the
            /// manager and prefab name set here.
            /// </summary>
            public virtual void Initialize(int id, LocationObject target, Location location, CoordinateConverter converter, string prefabName, MVC.Unity.IPrefabManager prefabManager)
            {
                _id         	= id;
                _target     	= target;
                _converter  	= converter;
                _prefabName 	= prefabName;
                _location       = location;
                _prefabManager  = prefabManager;
            }

            /// <summary>
            /// Unsubscribing from COMPLETE keeps a load that finishes later from instantiating into
            /// a pooled marker. A view that exists goes to the location pool and is released
            /// through the prefab manager.
            /// </summary>
            public virtual void Dispose()
            {
                if (_asset != null)
                {
                    _asset.COMPLETE -= AddPrefab;
                    _asset = null;
                }

                if (_view != null)
                {
                    _location.AddToPool(_view);
                    _prefabManager.Release(_view);
                    _view = null;
                }
                
                _target     = null;
                _converter  = null;
            }

            public virtual void SetTarget(LocationObject target)
            {
                // Nothing changes for the same target, or while the prefab is still loading and
                // there is no view to reparent. In the loading case the stored target also stays
                // as it was.
                if (_target == target || _asset == null || !_asset.IsCompleted)
                {
                    return;
                }
                
                _target = target;
                _target.AddChild(_view);
                ResetAnimation();
                Update();
            }

            public virtual void Reset(float time)
            {
                // The prefab is requested once per marker lifetime, and later calls only restart
                // the timer. A result that is already complete is attached at once; otherwise
                // AddPrefab runs from the COMPLETE event.
                if (_view == null && _asset == null)
                {
                    _asset = _prefabManager.Get(_prefabName);
                    
                    if (_asset.IsCompleted)
                    {
                        AddPrefab(_asset);
                    }
                    else
                    {
                        _asset.COMPLETE += AddPrefab;
                    }
                }

                _finishTime = TimeManager.time + time;
                ResetAnimation();
            }
            
            protected virtual void AddPrefab(MVC.Unity.PrefabResult result)
            {
                // After a load error the marker has no view, so Update and ResetAnimation do
                // nothing, yet the marker still expires on its timer.
                if (result.Error != null)
                {
                    return;
                }

                _view = result.Instantiate();
                _target.AddChild(_view);
                ResetAnimation();
                Update();
            }
            
            protected virtual void ResetAnimation()
            {
                // The view and its Animation component are both optional. Stop rewinds the clip,
                // so Play starts it again from the beginning.
                if (_view)
                {
                    var animat = _view.GetComponent<Animation>();
                    if (animat)
                    {
                        animat.Stop();
                        animat.Play();
                    }
                }
            }

            public virtual void Update()
            {
                if (_target != null && _view != null)
                {
                    var pos = _converter.LogicToGameWorldPoint(_target.PositionCenterF);
                    _view.transform.position = pos;
                }
            }
        }
        /// <summary>
        /// Each hero has at most one marker. A later call with another target moves that marker
        /// through SetTarget.
        /// </summary>
        public void ShowHeroTarget(LocationUnit attackerHero, LocationObject target)
        {
            UnitTargetAim instance;
            if (!_collectionByObjectId.TryGetValue(attackerHero.Id, out instance))
            {
                instance = Pool.GetInstance<HeroTargetAim>();
                var unitRecord = attackerHero.UnitInfo;
                if (unitRecord == null || string.IsNullOrEmpty(unitRecord.prefabAim))
                {
                    return;
                }

                instance.Initialize(attackerHero.Id, target, _location, _converter, unitRecord.prefabAim, _prefabManager);
                _collectionByObjectId.Add(attackerHero.Id, instance);
            }

            // For a new marker, Initialize already stored this target, so SetTarget returns early.
            // For an existing marker with a loaded view, SetTarget reparents it to the new target.
            instance.Reset(time);
            instance.SetTarget(target);
        }
        
        public void HideHeroTarget(LocationObject attackerHero)
        {
            UnitTargetAim instance;
            if (_collectionByObjectId.TryGetValue(attackerHero.Id, out instance))
            {
                _collectionByObjectId.Remove(attackerHero.Id);
                instance.Dispose();
                Pool.ReturnInstance(instance);
            }
        }
        
        public void ShowTarget(LocationObject attacker, LocationObject target)
        {
            // No markers are shown before initialization or while the fight is rewinding, and
            // attackers that are not a LocationUnit are ignored.
            if (!Initialized || _fightLogic.IsRewind)
            {
                return;
            }

            var attackerUnit = attacker as LocationUnit;
            if (attackerUnit != null)
            {
                ShowTarget(attackerUnit, target);
            }
        }

        public void ShowTarget(LocationUnit attacker, LocationObject target)
        {
            // Keyed by the target's id, so all attackers on one target share a marker and repeat
            // calls just restart its timer. The aim prefab still comes from the attacker's unit
            // record.
            var attackerId = target.Id;
            UnitTargetAim instance;
            if (!_collectionByObjectId.TryGetValue(attackerId, out instance))
            {
                var unitRecord = attacker.UnitInfo;
                if (unitRecord == null || string.IsNullOrEmpty(unitRecord.prefabAim))
                {
                    return;
                }

                instance = Pool.GetInstance<UnitTargetAim>();
                instance.Initialize(attackerId, target, _location, _converter, unitRecord.prefabAim, _prefabManager);
                _collectionByObjectId.Add(attackerId, instance);
            }

            instance.Reset(time);
        }

        public override void Dispose()
        {
            RemoveAll();
            LogicTick -= LogicTickHandler;
            base.Dispose();
        }

        protected override void Initialize()
        {
            LogicTick += LogicTickHandler;
            _battleLogic.BattleEnd += BattleEndHandler;
        }
        
        private void BattleEndHandler()
        {
            RemoveAll();
        }
        
        private void RemoveAll()
        {
            // Each marker is disposed before pooling, so no pooled object keeps a view or a
            // pending load. The dictionary is cleared only after the loop because removing entries
            // inside foreach breaks the enumeration.
            foreach (var instance in _collectionByObjectId.Values)
            {
                instance.Dispose();
                Pool.ReturnInstance(instance);
            }
            
            _collectionByObjectId.Clear();
        }

        private void LogicTickHandler()
        {
            var count = _collectionByObjectId.Count;
            if (count == 0)
            {
                return;
            }
            
            var repeat = true;
            // Removing from a Dictionary invalidates its enumerator, so each expiry ends the pass
            // and a new pass starts. Markers visited before the removed one get a second Update in
            // that tick, which only repositions them.
            while (repeat)
            {
                repeat = false;
                
                foreach (var instance in _collectionByObjectId.Values)
                {
                    instance.Update();
                    if (instance.RemainigTime <= 0)
                    {
                        instance.Dispose();
                        _collectionByObjectId.Remove(instance.Id);
                        Pool.ReturnInstance(instance);
                        repeat = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so one pool serves every instance of this logic.
        /// </summary>
        private static readonly PoolFactory Pool = new PoolFactory(2);

        /// <summary>
        /// A constant 1 means RemainigTime &lt;= 0 never holds, so the tick loop never expires a
        /// hero marker.
        /// </summary>
        private class HeroTargetAim : UnitTargetAim
        {
            public override float RemainigTime
            {
                get { return 1; }
            }
        }
    }
}
