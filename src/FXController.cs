/*
 * Plays one particle system from an inspector list by index, skipping indices past the end and
 * empty slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class FXController : MonoBehaviour
{

    public List<ParticleSystem> FxList;

    public void PlayFX(int i)
    {
        if (FxList.Count > i && FxList[i] != null)
        {
            FxList[i].Play();
        }
    }
}
