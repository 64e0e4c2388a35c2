/*
 * Sets the particle start rotation each physics step to the target's negated yaw in radians; a yaw
 * of 90 degrees gives about -1.571.
 */
using UnityEngine;

public class ParticleAlignRotation : MonoBehaviour
{
    public GameObject RotationTarget;
    public ParticleSystem FxSystem;

    public void FixedUpdate()
    {
        FxSystem.startRotation = -RotationTarget.transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
    }
}
