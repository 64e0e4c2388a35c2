/*
 * Exposes the top area of the troop window: the icon, icon button, name and count texts are handed
 * out as components, while the description is only set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CreateTroopsTopContainerView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _unitIcon;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private Text _unitName;
        [SerializeField]
        private Text _unitCount;
        [SerializeField]
        private Text _unitCountText;
        [SerializeField]
        private Text _unitDescription;

        /// <summary>
        /// Write-only; it fills the _unitDescription text.
        /// </summary>
        public string BuildingDescription
        {
            set
            {
                _unitDescription.text = value;
            }
        }

        public ImageOverride UnitIcon { get { return _unitIcon; } }

        public Button IconButtonComponent { get { return _iconButton; } }

        public Text UnitName { get { return _unitName; } }

        public Text UnitCount { get { return _unitCount; } }

        public Text UnitCountText { get { return _unitCountText; } }
    }
}
