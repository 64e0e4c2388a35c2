/*
 * Unity view for the unit info header. It exposes the icon and Text fields so the mediator can
 * write into them directly. The description is the only exception: it is set through the
 * write-only BuildingDescription, which sets the description Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUnitTopContainerView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _unitIcon;
        [SerializeField]
        private Text _unitName;
        [SerializeField]
        private Text _unitCount;
        [SerializeField]
        private Text _unitCountText;
        [SerializeField]        
        private Text _unitDescription;

        /// <summary>
        /// Set-only; the mediator passes the localized description of the unit level.
        /// </summary>
        public string BuildingDescription
	    {
            set
            {
                _unitDescription.text = value;
            }
        }

        public ImageOverride UnitIcon
        {
            get { return _unitIcon; }
        }
        
        public Text UnitName
        {
            get { return _unitName; }
        }
        
        public Text UnitCount
        {
            get { return _unitCount; }
        }

        public Text UnitCountText
        {
            get { return _unitCountText; }
        }
    }
}
