/*
 * Switches the serialized lightning object on and off; when the reference is unassigned or
 * destroyed, both methods log a message and leave the scene unchanged.
 */
using UnityEngine;

public class ShamanAnimationCrutch : MonoBehaviour {

    [SerializeField] private GameObject _lightning;

    public void ShowLightning()
    {
        if(!_lightning)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "lightning is null");
            return;
        }
        _lightning.SetActive(true);
    }

    public void HideLightning()
    {
        if (!_lightning)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "lightning is null");
            return;
        }
        _lightning.SetActive(false);
    }
}
