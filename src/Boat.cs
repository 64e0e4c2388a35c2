/*
 * Bobs the object 0.02 units above and below its starting height and rolls it up to 3 degrees
 * around Z, both driven by the same sine of time with the roll shifted by 1.5 radians.
 */
using UnityEngine;

public class Boat : MonoBehaviour
{
    private float orgY;

    private float waveSpeed = 1.5f;
    private float moveDis = 0.02f;

    void Start()
    {
        orgY = transform.position.y;
    }

    void Update()
    {
        transform.position = new Vector3(transform.position.x, orgY + moveDis * Mathf.Sin(Time.time * waveSpeed), transform.position.z);

        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 3 * Mathf.Sin(Time.time * waveSpeed + 1.5f));
    }
}
