/*
 * Rotates by speed degrees on each axis every frame, so the turn rate grows with the frame rate.
 */
using UnityEngine;

public class RotateObjectOrig : MonoBehaviour
{
    public Vector3 speed;

    void LateUpdate()
    {
        transform.Rotate(speed);
    }
}
