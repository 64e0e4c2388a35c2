// Stand-in for the flock asset: a flock of birds roaming around the controller, or flying away to a point.
using System.Collections.Generic;
using UnityEngine;

public class FlockController : MonoBehaviour
{
    public List<FlockChild> _roamers = new List<FlockChild>();
    public bool _flyAway;
    public Vector3 _flyAwayTarget;

    public void FlyAway(Vector3 position)
    {
        _flyAway = true;
        _flyAwayTarget = position;
        foreach (var child in _roamers)
        {
            if (child)
            {
                child._wayPoint = position;
            }
        }
    }

    public void FlyAgain()
    {
        _flyAway = false;
        foreach (var child in _roamers)
        {
            if (child)
            {
                child._wayPoint = transform.position;
            }
        }
    }
}
