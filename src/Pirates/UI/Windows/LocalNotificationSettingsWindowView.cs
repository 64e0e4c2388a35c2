/*
 * Notification settings window view: header and column texts, a main settings row already placed
 * in the view, and a container that gets one row instantiated from a prefab per
 * AddSettingsGroupItem call. The setters only write text into their fields, and the two accessors
 * hand out the row views that the mediators drive.
 */
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class LocalNotificationSettingsWindowView : BaseWindowView
    {
        [SerializeField]
        private Text _containerTitle;

        [SerializeField]
        private Text _notificationColumnTitle;

        [SerializeField]
        private Text _offColumnTitle;

        [SerializeField]
        private Text _textColumnTitle;

        [SerializeField]
        private Text _textAndSoundColumnTitle;

        [SerializeField]
        private Text _mainGroupTitle;

        [SerializeField]
        private Text _groupsTitle;

        [SerializeField]
        private NotificationSettingsGroupItemView _mainSettingsItemView;

        [SerializeField]
        private GameObject _settingsitemGroupPrefab;

        [SerializeField]
        private VerticalLayoutGroup _settingsGroupsContainer;

        /// <summary>
        /// Empty; it does nothing when called.
        /// </summary>
        public void Initialize ()
        {
        }

        public NotificationSettingsGroupItemView AddSettingsGroupItem ()
        {
            // The prefab must carry a NotificationSettingsGroupItemView component. Each call
            // creates a new instance.
            var newGroupItem = Instantiate (_settingsitemGroupPrefab).GetComponent<NotificationSettingsGroupItemView> ();
            // Passing false keeps the prefab's local position, rotation and scale, so the vertical
            // layout group places the row.
            newGroupItem.transform.SetParent (_settingsGroupsContainer.transform, false);

            return newGroupItem;
        }

        /// <summary>
        /// Returns the row placed in the view, not an instantiated one.
        /// </summary>
        public NotificationSettingsGroupItemView MainSettingsItem
        {
            get
            {
                return _mainSettingsItemView;
            }
        }

        public void SetTitleText (string value)
        {
            _containerTitle.text = value;
        }

        public void SetNotificationColumnText (string value)
        {
            _notificationColumnTitle.text = value;
        }

        public void SetOffColumnText (string value)
        {
            _offColumnTitle.text = value;
        }

        public void SetTextColumnText (string value)
        {
            _textColumnTitle.text = value;
        }

        public void SetTextAndSoundColumnText (string value)
        {
            _textAndSoundColumnTitle.text = value;
        }

        public void SetMainGroupTitle (string value)
        {
            _mainGroupTitle.text = value;
        }

        public void SetGroupsTitle (string value)
        {
            _groupsTitle.text = value;
        }
    }
}
