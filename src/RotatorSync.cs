/*
 * Keeps several objects spinning in step. The first enabled instance becomes the shared main
 * rotator and spins about its local down axis, and every other instance copies the main one's
 * local rotation each frame.
 */
using UnityEngine;

public class RotatorSync : MonoBehaviour
{
    static RotatorSync MainRotator;

    [UnityEngine.SerializeField]
    [Range(0.1f, 1000f)]
    float rotationSpeed = 30f;

    Vector3 direction = UnityEngine.Vector3.down;

    void OnEnable()
    {
        if (!MainRotator)MainRotator = this;
    }
    void OnDisable()
    {
        if (MainRotator == this)MainRotator = null;
    }

    void LateUpdate()
    {
        if (!gameObject.activeSelf || !this.gameObject.activeInHierarchy) return;

        // If the main rotator was disabled, the next active instance to update takes over.
        if (!MainRotator)MainRotator = this;
        if (MainRotator == this)
        {
            transform.Rotate(direction * rotationSpeed * Time.deltaTime);
        }
        else
        {
            transform.localRotation = MainRotator.transform.localRotation;
        }
    }
}
