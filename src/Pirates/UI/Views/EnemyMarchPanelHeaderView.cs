/*
 * Header for one section of a marcher panel: sets its title, toggles its decoration panel and
 * shows or hides its whole object.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class EnemyMarchPanelHeaderView : BehaviourComponent
    {
        #region Inspector

        [SerializeField]
        private GameObject _goDecorPanel;

        [SerializeField]
        private Text _txtName;

        #endregion

        public void EnableDecor(bool value)
        {
            _goDecorPanel.SetActive(value);
        }

        public string Name
        {
            // Write-only; sets the label text directly.
            set { _txtName.text = value; }
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
