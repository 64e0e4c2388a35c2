/*
 * One selectable building entry. Initialize hides the selection marker and hooks the button to
 * Select, which raises ON_CLICK with this item and then shows the marker; Unselect hides it again.
 * The building id and icon are set from outside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ChangeTypeItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _buildingIcon;

        [SerializeField]
        private Button _buttonComponent;

        [SerializeField]
        private Image _selectImage;

        private int _buildingId;

        private readonly OneListener<ChangeTypeItemView> _onClick = new OneListener<ChangeTypeItemView>();

        #region Events
        public event System.Action<ChangeTypeItemView> ON_CLICK
        {
            add
            {
                _onClick.Add(value);
            }
            remove
            {
                _onClick.Remove(value);
            }
        }
        #endregion

        /// <summary>
        /// Must run once before clicks work; calling it again adds a second Select listener.
        /// </summary>
        public void Initialize()
        {
            _selectImage.gameObject.SetActive(false);

            _buttonComponent.onClick.AddListener(Select);
        }

        public int BuildingId
        {
            get
            {
                return _buildingId;
            }
        }

        public void SetBuildingId(int buildingId)
        {
            _buildingId = buildingId;
        }

        public void SetBuildingIcon(AsyncSprite icon)
        {
            _buildingIcon.SetSprite(icon);
        }

        public void Select()
        {
            // Listeners run before the marker is shown, so a handler that unselects every item
            // still leaves this one marked.
            _onClick.Invoke(this);

            _selectImage.gameObject.SetActive(true);
        }

        public void Unselect()
        {
            _selectImage.gameObject.SetActive(false);
        }
    }
}
