/*
 * Menu window view that maps each serialized menu button to a MenuActionType and republishes any
 * button click as one ACTION_BUTTON_CLICK event carrying that action. The map is rebuilt and click
 * handlers are attached each time the object is enabled, and the handlers are detached on disable.
 * Its localized fields are the LocalizedField components found under it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MenuWindowView : BaseWindowView, ILocalizeableView
    {
        [SerializeField]
        private ButtonLabel _howToPlayButton;
        [SerializeField]
        private ButtonLabel _helpButton;
        [SerializeField]
        private ButtonLabel _newsButton;
        [SerializeField]
        private ButtonLabel _settingsButton;
        [SerializeField]
        private ButtonLabel _profileButton;
        [SerializeField]
        private ButtonLabel _topRatingButton;
        [SerializeField]
        private ButtonLabel _marchesButton;
        [SerializeField]
        private ButtonLabel _researchesButton;
        [SerializeField]
        private ButtonLabel _forgeButton;
        [SerializeField]
        private ButtonLabel _heroButton;
        [SerializeField]
        private ButtonLabel _marksButton;
        [SerializeField]
        private ButtonLabel _navigatorButton;
        [SerializeField]
        private ButtonLabel _troopsButton;
        [SerializeField]
        private ButtonLabel _healingButton;
        [SerializeField]
        private ButtonLabel _questsButton;
        [SerializeField]
        private ButtonLabel _accountButton;
        [SerializeField]
        private ButtonLabel _statisticButton;
        [SerializeField]
        private ButtonLabel _googlePlayButton;

        /// <summary>
        /// It maps each button to its action; OnActionButtonClick uses it to translate the clicked
        /// button.
        /// </summary>
        private System.Collections.Generic.Dictionary<ButtonBehaviour, MenuActionType> _buttonsMap;

        public System.Collections.Generic.IEnumerable<UnityEngine.UI.ALocalizedField> LocalizedFields
        {
            // The search runs on each access, and by default it skips inactive children, so a
            // hidden Google Play button's fields are not returned.
            get { return GetComponentsInChildren<LocalizedField>(); }
        }

        private readonly OneListener<MenuActionType> _onActionButtonClick = new OneListener<MenuActionType>();

        public event System.Action<MenuActionType> ACTION_BUTTON_CLICK
        {
            add {_onActionButtonClick.Add(value);}
            remove {_onActionButtonClick.Remove(value);}
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            // Outside Android the Google Play button is hidden, but it stays visible in the
            // editor.
            if (UnityEngine.Application.platform != RuntimePlatform.Android &&
                !UnityEngine.Application.isEditor && _googlePlayButton)
            {
                _googlePlayButton.gameObject.SetActive(false);
            }
            // Every button field must be assigned and distinct, because Dictionary.Add throws on a
            // null or duplicate key.
            _buttonsMap = new System.Collections.Generic.Dictionary<ButtonBehaviour, MenuActionType>();
            _buttonsMap.Add(_howToPlayButton, MenuActionType.HowToPlay);
            _buttonsMap.Add(_helpButton, MenuActionType.Help);
            _buttonsMap.Add(_newsButton, MenuActionType.News);
            _buttonsMap.Add(_settingsButton, MenuActionType.Settings);
            _buttonsMap.Add(_profileButton, MenuActionType.Profile);
            _buttonsMap.Add(_topRatingButton, MenuActionType.TopRating);
            _buttonsMap.Add(_marchesButton, MenuActionType.Marches);
            _buttonsMap.Add(_researchesButton, MenuActionType.Researches);
            _buttonsMap.Add(_forgeButton, MenuActionType.Forge);
            _buttonsMap.Add(_heroButton, MenuActionType.Hero);
            _buttonsMap.Add(_marksButton, MenuActionType.Marks);
            _buttonsMap.Add(_navigatorButton, MenuActionType.Navigator);
            _buttonsMap.Add(_troopsButton, MenuActionType.Troops);
            _buttonsMap.Add(_healingButton, MenuActionType.Healing);
            _buttonsMap.Add(_questsButton, MenuActionType.Quests);
            _buttonsMap.Add(_accountButton, MenuActionType.Account);
            _buttonsMap.Add(_statisticButton, MenuActionType.Statistic);
            _buttonsMap.Add(_googlePlayButton, MenuActionType.GooglePlay);

            // The keys are ButtonLabel fields, so the cast holds; the hidden Google Play button is
            // still subscribed.
            foreach (ButtonLabel button in _buttonsMap.Keys)
            {
                button.OnClick += OnActionButtonClick;
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            
            // This detaches using the map built by the last OnEnable, so it matches the buttons
            // that were subscribed.
            foreach (ButtonLabel button in _buttonsMap.Keys)
            {
                button.OnClick -= OnActionButtonClick;
            }
        }

        private void OnActionButtonClick(ButtonBehaviour button)
        {
            // Only mapped buttons are subscribed, so the lookup finds the clicked one; an unmapped
            // button would throw KeyNotFoundException.
            _onActionButtonClick.SafeInvoke(_buttonsMap[button]);
        }
    }
}
