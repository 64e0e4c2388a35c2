using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MVC.Unity
{
    /// <summary>
    /// Switches its game object between named states: ApplyState sets the object's active flag
    /// and the recorded member values of its components.
    /// </summary>
    public class StateMachine : MonoBehaviour
    {
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [SerializeField]
        private List<StateInfo> _states = new List<StateInfo>();

        public string CurrentState { get; private set; }

        /// <summary>
        /// A name with no recorded state changes nothing.
        /// </summary>
        public void ApplyState(string state)
        {
            var info = _states == null ? null : _states.Find(s => s.Name == state);
            if (info == null) return;
            CurrentState = state;
            gameObject.SetActive(info.Active);
            if (info.Components == null) return;
            foreach (var component in info.Components)
            {
                if (component.Component == null || component.Members == null) continue;
                var type = component.Component.GetType();
                foreach (var member in component.Members)
                {
                    var field = type.GetField(member.Name, MemberFlags);
                    if (field != null)
                    {
                        field.SetValue(component.Component, member.Value);
                        continue;
                    }
                    var property = type.GetProperty(member.Name, MemberFlags);
                    if (property != null && property.CanWrite) property.SetValue(component.Component, member.Value, null);
                }
            }
        }
    }
}
