// Stand-in for the flock asset: a perch that holds at most one bird.
using UnityEngine;

public class LandingSpot : MonoBehaviour
{
    public FlockChild landingChild;

    public void ReleaseFlockChild()
    {
        if (landingChild)
        {
            landingChild._landingSpot = null;
            landingChild = null;
        }
    }
}
