/*
 * Spins the object around its local down axis at rotationSpeed degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    [UnityEngine.SerializeField]
    bool _useRandomSpeed = false;

    [UnityEngine.SerializeField]
    [Range(0.1f, 1000f)]
    float rotationSpeed = 30f;
    float _speedFactor = 0.5f;

    Vector3 direction = UnityEngine.Vector3.down;

    void Awake()
    {
        direction = direction.normalized;
        if (_useRandomSpeed)
        {
            // Picks a speed between half the setting and the full setting: 30 becomes a value from
            // 15 to 30.
            rotationSpeed = UnityEngine.Random.Range(rotationSpeed - (rotationSpeed * _speedFactor), rotationSpeed);
        }
    }

    void LateUpdate()
    {
        transform.Rotate(direction * rotationSpeed * Time.deltaTime);
    }
}
