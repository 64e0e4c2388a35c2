/*
 * Mirrors this object's enabled state onto a separate shadow object, and moves the shadow under
 * the selection parent when this object is enabled.
 */
using UnityEngine;

public class WallShadowCrutch : MonoBehaviour
{
    [SerializeField]
    private Transform _selectionParent;

    [SerializeField]
    private GameObject _shadow;

    private void OnEnable()
    {
        // Unity's object check also treats a destroyed shadow as missing.
        if (!_shadow) return;

        _shadow.SetActive(true);

        if (_shadow.transform.parent != _selectionParent)
            _shadow.transform.parent = _selectionParent;
    }

    private void OnDisable()
    {
        if (!_shadow) return;

        _shadow.SetActive(false);
    }

}
