/*
 * Sets the preloader camera's local Z from the screen aspect ratio, but only for two exact ratios;
 * any other screen keeps the Z it already has.
 */
using UnityEngine;

public class PreloaderCameraComponent : MonoBehaviour
{
    
    private const int _fullHD = 5625; //(1080/1920) * 10000
    private const int _retina = 7500; //(768/1024) * 10000

    [SerializeField] private float _fullHDvalueZ = -24;
    [SerializeField] private float _retinaValueZ = -20;

    #region MonoBehaviour

    private void Start()
    {
        AdjustPreloaderCamera();
    }

    #endregion

    private void AdjustPreloaderCamera()
    {
        //Extra coefficient 10000, as calculations are not precise, but fast.
        int screenproportion = (int)((float)Screen.width / Screen.height * 10000);

        // Only an exact match moves the camera. 1080x1920 gives 5625 and 768x1024 gives 7500,
        // while 1920x1080 gives 17777 and takes the default branch.
        switch (screenproportion)
        {
            case _fullHD:
                SetZ(_fullHDvalueZ);
                break;

            case _retina:
                SetZ(_retinaValueZ);
                break;

            default:
                break;
        }
    }

    private void SetZ(float val)
    {
        Vector3 localPosVec3 = transform.localPosition;
        localPosVec3.z = val;
        transform.localPosition = localPosVec3;
    }
}
