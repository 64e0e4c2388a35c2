/*
 * Shows or hides the assigned circle widget; both calls do nothing when no widget is assigned.
 */
using UnityEngine;

public class PreloaderCircle : MonoBehaviour
{
    #region editor variable
#pragma warning disable 0414, 0649
    [SerializeField]
    private GameObject _circleWidget;

    #endregion

    public void Show()
    {
        if(_circleWidget)
            _circleWidget.SetActive(true);
    }

    public void Hide()
    {
        if (_circleWidget)
            _circleWidget.SetActive(false);
    }

    #region MonoBehaviour

    #endregion
}
