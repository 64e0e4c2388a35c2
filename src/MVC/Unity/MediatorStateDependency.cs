/*
 * Record of one mediator mapped for a set of states, keeping its prefab path, provider, target
 * type, state action and requested flag.
 */
using System;

namespace MVC.Unity
{
    public class MediatorStateDependency
    {
        public State[] States;
        public Type Mediator;
        public StateAction StateAction;
        public string PrefabPath;
        public IMonoBehaviourTargetPrefabProvider Provider;
        public Type Target;
        public bool Requested;
    }
}
