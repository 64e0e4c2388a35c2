/*
 * Decides which prefab-backed mediators are live from the state reported by a state listener. Map
 * binds a mediator as a singleton to a provider from ProviderFatory and files one shared
 * dependency record under each of its states. On every state change, entries in _currentList that
 * the new state no longer covers are released according to their StateAction; after that, the
 * dependencies of the new state and of all its ancestors are requested from the context.
 * _helperList is reused between changes to collect entries for release, and _currentList tracks
 * what is currently active.
 */
using System.Collections.Generic;
using System.Linq;
using MVC.Mediator;
using UnityEngine;

namespace MVC.Unity
{
    public class StatePrefabMediatorManager
    {
        private readonly IMediatorContext _context;
        private readonly IStateListener _stateListener;

        /// <summary>
        /// One dependency record appears in the list of every state it names, so the lists share
        /// records.
        /// </summary>
        private readonly Dictionary<State, List<MediatorStateDependency>> _stateDependencies;
        /// <summary>
        /// Filled by OnChangeState and emptied only by RemoveUnused, which has no case for
        /// StateAction.None, so None entries stay here once added.
        /// </summary>
        private readonly List<MediatorStateDependency> _currentList;
        private readonly List<MediatorStateDependency> _helperList;

        public StatePrefabMediatorManager(IMediatorContext context, IStateListener stateListener)
        {
            _helperList = new List<MediatorStateDependency>();
            _stateDependencies = new Dictionary<State, List<MediatorStateDependency>>();
            _currentList = new List<MediatorStateDependency>();

            _context = context;
            _stateListener = stateListener;
            // Every change from the listener goes through ChangeState without force.
            _stateListener.CHANGE += StateListenerChange;
        }

        public IEnumerable<MediatorStateDependency> GetStateDependencies(State state)
        {
            if (!_stateDependencies.ContainsKey(state))
            {
                // An unknown state yields null rather than an empty sequence.
                return null;
            }

            return _stateDependencies[state];
        }

        public IEnumerable<State> GetStates(System.Type mediatorType)
        {
            // Records are shared between state lists, so results repeat: a mediator mapped once
            // for states A and B yields A, B from A's list and A, B again from B's list.
            return _stateDependencies.Values.SelectMany(s => s.Where(d => d.Mediator == mediatorType)).SelectMany(s => s.States);
        }

        /// <summary>
        /// True when any active dependency record has this mediator type.
        /// </summary>
        protected bool AvailableMediator(System.Type type)
        {
            foreach (var mediatorDependency in _currentList)
            {
                if (mediatorDependency.Mediator == type)
                {
                    return true;
                }
            }

            return false;
        }

        private void StateListenerChange(State previous, State current)
        {
            ChangeState(current);
        }

        public void Map<TMediator, TTarget>(string prefabPath, StateAction stateAction, params State[] states)
            where TMediator : class, IMediator<TTarget>
            where TTarget : MonoBehaviour
        {
            // The provider is built before the record so one instance serves both the context
            // mapping and later SetActive calls; the states are passed only so a subclass factory
            // can use them.
            var provider = ProviderFatory<TTarget>(prefabPath, stateAction, states);

            var dependency = new MediatorStateDependency
            {
                States = states,
                Mediator = typeof (TMediator),
                Target = typeof (TTarget),
                StateAction = stateAction,
                PrefabPath = prefabPath,
                Provider = provider
            };

            // Mapping only binds the provider; nothing loads until a state change requests the
            // mediator.
            _context.Map<TMediator>().AsSingleton().Target<TTarget>(provider);
            AddDependencies(dependency);
        }

        protected virtual IMonoBehaviourTargetPrefabProvider ProviderFatory<TTarget>(string prefabPath, StateAction stateAction, State[] states) where TTarget : MonoBehaviour
        {
            return new StatePrefabTargetProvider<TTarget>(prefabPath);
        }

        private void AddDependencies(MediatorStateDependency dependency)
        {
            foreach (var state in dependency.States)
            {
                List<MediatorStateDependency> dependencies;

                if (!_stateDependencies.TryGetValue(state, out dependencies))
                {
                    _stateDependencies[state] = dependencies = new List<MediatorStateDependency>();
                }

                dependencies.Add(dependency);
            }
        }

        public void ChangeState(State state)
        {
            ChangeState(state, false);
        }

        /// <summary>
        /// Unused entries are gathered into the helper list first, because RemoveUnused edits
        /// _currentList, which GetUnusedByState is still iterating.
        /// </summary>
        public void ChangeState(State state, bool force)
        {
            _helperList.Clear();

            GetUnusedByState(state, force, _helperList);

            RemoveUnused(_helperList);

            // Activation follows removal, so a mediator released for leaving the old state can be
            // requested again by the new state in the same change.
            OnChangeState(state);
        }

        private void OnChangeState(State state)
        {
            // Ancestors are handled first: for child state C of parent P, P's dependencies are
            // requested before C's.
            if (state.Parent != null)
            {
                OnChangeState(state.Parent);
            }

            List<MediatorStateDependency> dependencies;

            if (_stateDependencies.TryGetValue(state, out dependencies))
            {
                foreach (var dependency in dependencies)
                {
                    switch (dependency.StateAction)
                    {
                        case StateAction.None:
                            // A None dependency is requested only the first time any of its states
                            // is entered and never released.
                            if (!dependency.Requested)
                            {
                                _context.Get(dependency.Mediator);
                                _currentList.Add(dependency);
                            }
                            break;
                        case StateAction.DeactiveInAnotherState:
                            // Added on every entry; the first entry creates the mediator through
                            // the context, and later entries re-show the existing instance through
                            // its provider.
                            _currentList.Add(dependency);
                            if (!dependency.Requested)
                            {
                                _context.Get(dependency.Mediator);
                            }
                            else
                            {
                                dependency.Provider.SetActive(true);
                            }

                            break;
                        case StateAction.UnMediateInAnotherState:
                            // After a first request, RemoveUnused will have nulled this mapping's
                            // target, so the stored target type and provider are bound again
                            // before the Get.
                            if (dependency.Requested)
                            {
                                _context.Map(dependency.Mediator).Target(dependency.Target, dependency.Provider);
                            }

                            _context.Get(dependency.Mediator);
                            _currentList.Add(dependency);
                            break;
                        case StateAction.UnloadInAnotherState:
                            // RemoveUnused rebuilt this mapping on exit, so this Get resolves
                            // through that new singleton mapping.
                            _context.Get(dependency.Mediator);
                            _currentList.Add(dependency);
                            break;
                    }

                    // Set after every case, including repeat visits.
                    dependency.Requested = true;
                }
            }
        }

        private void RemoveUnused(List<MediatorStateDependency> list)
        {
            foreach (var dependency in list)
            {
                switch (dependency.StateAction)
                {
                    case StateAction.DeactiveInAnotherState:
                        dependency.Provider.SetActive(false);
                        _currentList.Remove(dependency);
                        break;
                    case StateAction.UnloadInAnotherState:
                        _context.Unmap(dependency.Mediator);
                        _currentList.Remove(dependency);
                        // Unmapping and mapping again with the same target and provider replaces
                        // the singleton mapping, so the next request does not reuse the released
                        // one.
                        _context.Map(dependency.Mediator).AsSingleton().Target(dependency.Target, dependency.Provider);
                        break;
                    case StateAction.UnMediateInAnotherState:
                        // The mapping is kept with a null target; OnChangeState binds the target
                        // again on re-entry.
                        _context.Map(dependency.Mediator).Target((System.Type) null, (IMediatorProvider) null);
                        _currentList.Remove(dependency);
                        break;
                }
            }
        }

        private void GetUnusedByState(State state, bool force, List<MediatorStateDependency> result)
        {
            foreach (var dependency in _currentList)
            {
                // With force, every entry is collected, None included, though RemoveUnused then
                // leaves None entries in place; without force, None entries are skipped, as are
                // entries for which state.Any accepts their States.
                if (force || (dependency.StateAction != StateAction.None && !state.Any(dependency.States)))
                {
                    result.Add(dependency);
                }
            }
        }
    }
}
