/*
 * Passes one state name to a group of StateMachine components so they switch together.
 */
using UnityEngine;

namespace MVC.Unity
{
    /// <summary>
    /// A group of state machines switched together.
    /// </summary>
    public class StateMachines : MonoBehaviour
    {
        [SerializeField]
        private StateMachine[] _stateMachines;

        public void Apply(string state)
        {
            // An empty or unset list falls back to every StateMachine here and below, inactive
            // ones included.
            var machines = _stateMachines == null || _stateMachines.Length == 0 ? GetComponentsInChildren<StateMachine>(true) : _stateMachines;
            foreach (var machine in machines)
            {
                if (machine != null) machine.ApplyState(state);
            }
        }
    }
}
