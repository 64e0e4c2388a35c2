/*
 * Holds the bottom HUD's Unity widgets and exposes them to a mediator. Clicks on its buttons are
 * forwarded through per-button OneListener objects to the public Action events, labels and
 * indicators are set through write-only properties, and a few widgets are handed out by getters.
 * Click forwarding exists only while the component is enabled, because OnEnable attaches it and
 * OnDisable detaches it. SetState switches the layout through named state-machine states.
 */
using System;
using MVC.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI
{
    public class BaseHudBottomView : MonoBehaviour
    {
        /// <summary>
        /// Button references assigned in the inspector; each is paired with one OneListener in
        /// OnEnable and OnDisable, except _chatPlaceholderButton, which shares _chatListener with
        /// _chatButton.
        /// </summary>
        [SerializeField] private Button _mapButton;
        [SerializeField] private Button _baseButton;
        [SerializeField] private Button _objectsButton;
        [SerializeField] private Button _mailButton;
        [SerializeField] private Button _clanButton;
        [SerializeField] private Button _trainButton;
        [SerializeField] private Button _menuButton;
        [SerializeField] private Button _shopBuildingsButton;
        [SerializeField] private Button _mapWorldButton;
        [SerializeField] private Button _chatButton;
        [SerializeField] private Button _chatPlaceholderButton;
        /// <summary>
        /// A ButtonIcon rather than a Button, yet it goes through the same UIUtils click
        /// registration as the other buttons.
        /// </summary>
        [SerializeField] private ButtonIcon _captainsChestButton;
        [SerializeField] private Text _captainsChestTimer;
        [SerializeField] private Animator _captainsChestAnimator;
        [SerializeField] private Button _activeHelpsButton;

        /// <summary>
        /// Handed to the process-panel mediator through the ProgressPanelView getter.
        /// </summary>
        [SerializeField] private ProgressPanelView _progressPanelView;

        [SerializeField] private Text _mapLabel;
        [SerializeField] private Text _baseLabel;
        [SerializeField] private Text _itemsLabel;
        [SerializeField] private Text _mailLabel;
        [SerializeField] private Text _clanLabel;
        [SerializeField] private Text _menuLabel;
        [SerializeField] private Text _shopLabel;
        [SerializeField] private Text _worldLabel;
        [SerializeField] private Text _trainLabel;

        /// <summary>
        /// SetState applies this with the state names "base" and "map".
        /// </summary>
        [SerializeField] private StateMachines _stateMachines;
        [SerializeField] private BaseHudChatView _chatView;

        [SerializeField] private NotificationBubbleComponentView _mailBubbleView;
        [SerializeField] private NotificationBubbleComponentView _clanBubbleView;
        [SerializeField] private NotificationBubbleComponentView _shopBubbleView;
        [SerializeField] private NotificationBubbleComponentView _clanHelpBubbleView;

        /// <summary>
        /// Each OneListener collects the handlers of one event below. The event accessors only add
        /// to or remove from it, and the buttons feed it through UIUtils while the component is
        /// enabled.
        /// </summary>
        private readonly OneListener _mapListener = new OneListener();
        private readonly OneListener _objectsListener = new OneListener();
        private readonly OneListener _mailListener = new OneListener();
        private readonly OneListener _clanListener = new OneListener();
        private readonly OneListener _menuListener = new OneListener();
        private readonly OneListener _shopListener = new OneListener();
        private readonly OneListener _chatListener = new OneListener();
        private readonly OneListener _mapWorldListener = new OneListener();
        private readonly OneListener _toBaseListener = new OneListener();
        private readonly OneListener _captainsChestListener = new OneListener();
        private readonly OneListener _activeHelpsListemer = new OneListener();
        private readonly OneListener _trainUnitListener = new OneListener();

        /// <summary>
        /// The custom accessors store subscribers in the listener instead of a delegate field, so
        /// subscribing works even while the component is disabled and its buttons are not yet
        /// hooked up.
        /// </summary>
        public event Action MAP
        {
            add { _mapListener.Add(value); }
            remove { _mapListener.Remove(value); }
        }
        
        public event Action OBJECTS
        {
            add { _objectsListener.Add(value); }
            remove { _objectsListener.Remove(value); }
        }

        public event Action MAIL
        {
            add { _mailListener.Add(value); }
            remove { _mailListener.Remove(value); }
        }

        public event Action CLAN
        {
            add { _clanListener.Add(value); }
            remove { _clanListener.Remove(value); }
        }

        public event Action MENU
        {
            add { _menuListener.Add(value); }
            remove { _menuListener.Remove(value); }
        }

        public event Action SHOP
        {
            add { _shopListener.Add(value); }
            remove { _shopListener.Remove(value); }
        }

        public event Action CHAT
        {
            add { _chatListener.Add(value); }
            remove { _chatListener.Remove(value); }
        }

        public event Action MAP_WORLD
        {
            add { _mapWorldListener.Add(value); }
            remove { _mapWorldListener.Remove(value); }
        }

        public event Action TO_BASE
        {
            add { _toBaseListener.Add(value); }
            remove { _toBaseListener.Remove(value); }
        }

        public event Action CAPTAINS_CHEST
        {
            add { _captainsChestListener.Add(value); }
            remove { _captainsChestListener.Remove(value); }
        }

        public event Action ACTIVE_HELPS
        {
            add { _activeHelpsListemer.Add(value); }
            remove { _activeHelpsListemer.Remove(value); }
        }

        public event Action TRAIN_UNIT
        {
            add { _trainUnitListener.Add(value); }
            remove { _trainUnitListener.Remove(value); }
        }

        /// <summary>
        /// Each label setter writes only when its Text is assigned; Unity's null check makes a
        /// missing or destroyed Text skip the write.
        /// </summary>
        public string Base
        {
            set { if (_baseLabel) _baseLabel.text = value; }
        }

        public string Shop
        {
            set { if (_shopLabel) _shopLabel.text = value; }
        }

        public string Menu
        {
            set { if (_menuLabel) _menuLabel.text = value; }
        }

        public string Clan
        {
            set { if (_clanLabel) _clanLabel.text = value; }
        }

        public string Mail
        {
            set { if (_mailLabel) _mailLabel.text = value; }
        }

        public string Items
        {
            set { if (_itemsLabel) _itemsLabel.text = value; }
        }

        public string Map
        {
            set { if (_mapLabel) _mapLabel.text = value; }
        }

        public string World
        {
            set { if (_worldLabel) _worldLabel.text = value; }
        }

        public string Train
        {
            set { if (_trainLabel) _trainLabel.text = value; }
        }


        public ProgressPanelView ProgressPanelView
        {
            get { return _progressPanelView; }
        }

        /// <summary>
        /// Toggles the help button's whole GameObject, so a hidden button also receives no clicks.
        /// </summary>
        public bool ActiveHelpsButtonActive
        {
            set { _activeHelpsButton.gameObject.SetActive(value); }
        }


        public BaseHudChatView ChatView
        {
            get { return _chatView; }
        }

        public Button BaseButton
        {
            get { return _baseButton; }
        }

        public Button ShopBuildingsButton
        {
            get { return _shopBuildingsButton; }
        }

        internal Button ChatPlaceholderButton
        {
            get { return _chatPlaceholderButton; }
        }

        internal Button TrainButton
        {
            get { return _trainButton; }
        }

        internal Button ObjectsButton
        {
            get { return _objectsButton; }
        }

        /// <summary>
        /// Returns the mail bubble field.
        /// </summary>
        public NotificationBubbleComponentView MainBubbleView
        {
            get { return _mailBubbleView; }
        }

        public NotificationBubbleComponentView ClanBubbleView
        {
            get { return _clanBubbleView; }
        }

        public NotificationBubbleComponentView ShopBubbleView
        {
            get { return _shopBubbleView; }
        }

        public NotificationBubbleComponentView ClanHelpBubbleView
        {
            get { return _clanHelpBubbleView; }
        }

        /// <summary>
        /// Skips the write when the timer Text is not assigned.
        /// </summary>
        public string CaptainChestTimer
        {
            set
            {
                if(!_captainsChestTimer) { return; }
                _captainsChestTimer.text = value;
            }
        }

        public bool SetActiveCaptainChestTimer
        {
            set
            {
                if(!_captainsChestTimer) { return; }
                _captainsChestTimer.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Name of the Animator bool parameter that EnableAnimationChestButton reads and writes.
        /// </summary>
        string _openKey = "Open";
        /// <summary>
        /// Does nothing when the animator is missing or not active and enabled. Otherwise it sets
        /// the parameter only when it differs from the current value, so repeated per-tick calls
        /// leave an unchanged parameter untouched.
        /// </summary>
        public bool EnableAnimationChestButton
        {
            set
            {
                if(!_captainsChestAnimator || !_captainsChestAnimator.isActiveAndEnabled) { return; }
                if(_captainsChestAnimator.GetBool(_openKey) != value)
                {
                    _captainsChestAnimator.SetBool(_openKey, value);
                }
            }
        }

        /// <summary>
        /// Attaches each button to its listener when the component becomes enabled; both chat
        /// buttons feed the same listener, so either one raises CHAT.
        /// </summary>
        void OnEnable()
        {
            UIUtils.AddClickListener(_mapButton, _mapListener);
            UIUtils.AddClickListener(_objectsButton, _objectsListener);
            UIUtils.AddClickListener(_mailButton, _mailListener);
            UIUtils.AddClickListener(_clanButton, _clanListener);
            UIUtils.AddClickListener(_menuButton, _menuListener);
            UIUtils.AddClickListener(_shopBuildingsButton, _shopListener);
            UIUtils.AddClickListener(_chatButton, _chatListener);
            UIUtils.AddClickListener(_chatPlaceholderButton, _chatListener);
            UIUtils.AddClickListener(_baseButton, _toBaseListener);
            UIUtils.AddClickListener(_mapWorldButton, _mapWorldListener);
            UIUtils.AddClickListener(_captainsChestButton, _captainsChestListener);
            UIUtils.AddClickListener(_trainButton, _trainUnitListener);
            UIUtils.AddClickListener(_activeHelpsButton, _activeHelpsListemer);
        }

        /// <summary>
        /// Mirrors OnEnable, so a disabled bar, such as one the mediator deactivates while a
        /// full-screen window is open, forwards no clicks.
        /// </summary>
        void OnDisable()
        {
            UIUtils.RemoveClickListener(_mapButton, _mapListener);
            UIUtils.RemoveClickListener(_objectsButton, _objectsListener);
            UIUtils.RemoveClickListener(_mailButton, _mailListener);
            UIUtils.RemoveClickListener(_clanButton, _clanListener);
            UIUtils.RemoveClickListener(_menuButton, _menuListener);
            UIUtils.RemoveClickListener(_shopBuildingsButton, _shopListener);
            UIUtils.RemoveClickListener(_chatButton, _chatListener);
            UIUtils.RemoveClickListener(_chatPlaceholderButton, _chatListener);
            UIUtils.RemoveClickListener(_baseButton, _toBaseListener);
            UIUtils.RemoveClickListener(_mapWorldButton, _mapWorldListener);
            UIUtils.RemoveClickListener(_captainsChestButton, _captainsChestListener);
            UIUtils.RemoveClickListener(_trainButton, _trainUnitListener);
            UIUtils.RemoveClickListener(_activeHelpsButton, _activeHelpsListemer);
        }

        /// <summary>
        /// Maps the enum to state-machine names: Base applies "base" and Map applies "map".
        /// </summary>
        public void SetState(States state)
        {
            switch (state)
            {
                case States.Base:
                    _stateMachines.Apply("base");
                    break;
                case States.Map:
                    _stateMachines.Apply("map");
                    break;
            }
        }

        public enum States
        {
            Base, Map
        }
    }
}
