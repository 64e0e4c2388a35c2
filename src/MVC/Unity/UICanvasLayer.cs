using UnityEngine;

namespace MVC.Unity
{
    /// <summary>
    /// One layer of the UI (HUD, windows, popups…): views added to it become its children.
    /// </summary>
    public class UICanvasLayer : MonoBehaviour
    {
        public void Add(Component view)
        {
            view.transform.SetParent(transform, false);
        }

        public bool Enabled
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }
}
