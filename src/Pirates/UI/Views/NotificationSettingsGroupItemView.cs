/*
 * Row view for one notification group: a title, a hint and a tab bar whose selected tab is the
 * row's mode. It only sets texts and tab indices; reacting to tab changes is left to whoever
 * subscribes to ToggleComponent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class NotificationSettingsGroupItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _hint;

        [SerializeField]
        private TabBarComponent _tabBarComponent;

        public void Initialize ()
        {
            // Puts the tab bar back on its first tab.
            _tabBarComponent.SelectedTabIndex = 0;
        }

        public TabBarComponent ToggleComponent
        {
            get
            {
                return _tabBarComponent;
            }
        }

        public void SetToogleIndex (int value)
        {
            _tabBarComponent.SelectedTabIndex = value;
        }

        public void SettitleText (string value)
        {
            _title.text = value;
        }

        public void SetHintText (string value)
        {
            _hint.text = value;
        }
    }
}
