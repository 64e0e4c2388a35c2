using UnityEngine;

/// <summary>
/// Костыль, для вернуть юнита в прежнее положение, иначе, любой эффект приводит к его повороту по оси Х
/// </summary>
public class UnitRotationCrutch : MonoBehaviour
{
    /// <summary>
    /// Euler angles, in degrees, written back as local rotation each time the object is enabled.
    /// </summary>
    [SerializeField]
    private Vector3 _originRoation;

    #region Public

    #region Unity

    private void OnEnable()
    {
        // Resets the rotation on every enable, undoing any tilt an effect has left.
        transform.localRotation = Quaternion.Euler(_originRoation);
    }

    #endregion

    #endregion
}
