/*
 * Shows or hides a serialized log object when Num Lock is released. _showed tracks the state so
 * that Show and Close can also be called directly.
 */
using UnityEngine;

namespace Pirates.Utilities
{
  public class NetLogEvent : MonoBehaviour
  {
    [SerializeField]
    private GameObject _log;
    private bool _showed;

    private void Update()
    {
      // GetKeyUp is true only in the frame the key is released, so holding the key toggles once.
      if (!Input.GetKeyUp(KeyCode.Numlock))
        return;
      if (this._showed)
        this.Close();
      else
        this.Show();
    }

    public void Show()
    {
      this._showed = true;
      this._log.SetActive(true);
    }

    public void Close()
    {
      this._showed = false;
      this._log.SetActive(false);
    }
  }
}
