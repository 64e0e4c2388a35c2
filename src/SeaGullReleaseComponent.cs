/*
 * Scares the current location's sea gulls when the injected model, the current location, its view
 * and its sea gull manager all exist.
 */
using UnityEngine;

public class SeaGullReleaseComponent : MonoBehaviour {

    [Injection.Inject]
    Locations.LocationModel _locationModel;

    public void ScareSeaGull ()
    {
        if (_locationModel && _locationModel.Current && _locationModel.Current.View && _locationModel.Current.View.LocationSeaGullManager)
        {
            _locationModel.Current.View.LocationSeaGullManager.ScareSeaGull();
        }
    }
}
