/*
 * Every late frame, points this object the same way as its camera, using Camera.main until one is
 * set.
 */
using UnityEngine;
using Unitilities.CacheMono;

public class CameraViewer : CacheMono
{
    public Camera ViewCamera
    {
        get;
        set;
    }

    void LateUpdate()
    {
        if(ViewCamera == null)
        {
            ViewCamera = Camera.main;
            return;
        }

        transform.forward = ViewCamera.transform.forward;
    }
}
