/*
 * Holds inspector-assigned transforms that LocationObjectView reads through ObstacleRemovePoint.
 */
using UnityEngine;

namespace Locations
{
    public class ObstacleRemovePointComponent : MonoBehaviour
    {
        [SerializeField]
        Transform[] _removePoints;

        public Transform[] RemovePoints { get { return _removePoints; } }
    }
}
