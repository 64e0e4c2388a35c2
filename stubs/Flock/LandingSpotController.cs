// Stand-in for the flock asset: the perches under this object.
using UnityEngine;

public class LandingSpotController : MonoBehaviour
{
    public void ScareAll()
    {
        foreach (var spot in GetComponentsInChildren<LandingSpot>())
        {
            spot.ReleaseFlockChild();
        }
    }
}
