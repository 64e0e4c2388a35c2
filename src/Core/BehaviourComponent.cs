using UnityEngine;

namespace Core
{
    /// <summary>
    /// Base of the project's plain behaviours whose subclasses extend OnEnable and OnDisable.
    /// </summary>
    public abstract class BehaviourComponent : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
