/*
 * Turns a marker each frame to face the same way as an assigned camera, and shows an id label and
 * a selection label.
 */
using UnityEngine;

public class TouchMarker : MonoBehaviour
{
    [SerializeField]
    private TextMesh _id;
    
    [SerializeField]
    private TextMesh _select;

    public Transform CamaraTransform
    {
        set { _cameraTransform = value; }
    }

    private Transform _cameraTransform;

    private void LateUpdate()
    {
        // CamaraTransform must be set before the first LateUpdate, since the camera transform is
        // read here without a check.
        transform.forward = _cameraTransform.forward;
    }

    public void SetText(string id, string selected = "")
    {
        // If either label reference is missing, neither label is changed.
        if (_id == null || _select == null)
        {
            return;
        }

        _id.text = id;
        _select.text = selected;
    }
}
