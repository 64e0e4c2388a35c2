/*
 * Calls the assigned ITick's Tick each Update; nothing happens while Tick is null.
 */
using UnityEngine;

namespace MVC.Unity
{
    public class UnityTickBehaviour : MonoBehaviour
    {
        public ITick Tick;

        private void Update()
        {
            if (Tick != null)
            {
                Tick.Tick();
            }
        }
    }
}
