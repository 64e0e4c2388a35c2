/*
 * Binds the garrison top warning label to its localization key at Initialize; the view has no
 * other behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class GarrisonTopWarningContainerView : MonoBehaviour
    {
        [SerializeField]
        private Text _warningText;

        public void Initialize(LocalizationManager localizationManager)
        {
            localizationManager.Bind(_warningText, "gar_slot_limit_4", "text");
        }
    }
}
