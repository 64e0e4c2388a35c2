/*
 * StartEffect deactivates and then reactivates the object, rerunning its enable-time callbacks.
 */
using UnityEngine;

public class ResourceFlyingLabel : MonoBehaviour
{
    public void StartEffect(float quantity)
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    void StartMoving()
    {
    }
}
