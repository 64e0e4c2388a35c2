/*
 * Shows or hides the location's sea gull manager at Start according to an inspector flag, and
 * exposes that manager to other code.
 */
using UnityEngine;

namespace Locations
{
    public class LocationView : MonoBehaviour
    {
        [SerializeField]
        LocationSeaGullManager _seaGullManager;
        [SerializeField]
        bool _enableSeaGull;
        public LocationSeaGullManager LocationSeaGullManager { get { return _seaGullManager; } }

        void Start()
        {
            if (_seaGullManager)
            {
                _seaGullManager.gameObject.SetActive(_enableSeaGull);
            }
        }
    }
}
