/*
 * Component holding an arbitrary object reference on a game object.
 */
using UnityEngine;

namespace MVC.Unity
{
    public class UnityBehaviour : MonoBehaviour
    {
        public object Target;
    }
}
