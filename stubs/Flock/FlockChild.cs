// Stand-in for the flock asset: one bird of a flock.
using UnityEngine;

public class FlockChild : MonoBehaviour
{
    public GameObject _model;
    public LandingSpot _landingSpot;
    public Vector3 _wayPoint;
}
