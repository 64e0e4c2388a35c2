/*
 * Switches groups of scene objects on and off, optionally after a delay. ActivDeactivObject and
 * DeactivActivObject both funnel into the static ActivDeacticObj with the two lists in opposite
 * roles. Each applies the switch either at once or from a coroutine that first waits its
 * configured seconds. ChangeActivate flips each object in a third list on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivateDeactivateObjects : MonoBehaviour
{
    public List<GameObject> ActivateObject;
    public List<GameObject> DeactivateObject;
    public List<GameObject> ChangeObjects;

    /// <summary>
    /// Seconds ActivDeactivObject waits before switching; exactly 0 switches in the same call and
    /// starts no coroutine.
    /// </summary>
    public float ActivDeactivDelay;
    public float DeactivActivDelay;

    public void ActivDeactivObject()
    {
        if (ActivDeactivDelay == 0)
        {
            ActivDeacticObj(ActivateObject, DeactivateObject);
        }
        else
        {
            StartCoroutine(ActivDeactivObjectAsync());
        }
    }

    public IEnumerator ActivDeactivObjectAsync()
    {
        yield return new WaitForSeconds(ActivDeactivDelay);
        ActivDeacticObj(ActivateObject, DeactivateObject);
    }

    public void DeactivActivObject()
    {
        if (DeactivActivDelay == 0)
        {
            ActivDeacticObj(DeactivateObject, ActivateObject);
        }
        else
        {
            StartCoroutine(DeactivActivObjectAsync());
        }
    }

    public IEnumerator DeactivActivObjectAsync()
    {
        yield return new WaitForSeconds(DeactivActivDelay);
        ActivDeacticObj(DeactivateObject, ActivateObject);
    }

    /// <summary>
    /// Activates every non-null entry of Active first, then deactivates every non-null entry of
    /// Deactive, so an object listed in both ends up inactive.
    /// </summary>
    public static void ActivDeacticObj(List<GameObject> Active, List<GameObject> Deactive)
    {
        int actCount = Active.Count;
        for (int i = 0; i < actCount; i++)
        {
            if (Active[i] != null) Active[i].SetActive(true);
        }

        actCount = Deactive.Count;
        for (int i = 0; i < actCount; i++)
        {
            if (Deactive[i] != null) Deactive[i].SetActive(false);
        }
    }

    public void ChangeActivate()
    {
        // Flips each object from its own activeSelf, so a mix of on and off objects stays mixed
        // but inverted.
        foreach (var go in ChangeObjects)
        {
            go.SetActive(!go.activeSelf);
        }
    }
}
