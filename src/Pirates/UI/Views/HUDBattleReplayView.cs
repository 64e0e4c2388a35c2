/*
 * Unity view for the battle replay HUD, which has two panels. The first is shown while the replay
 * plays and holds the enemy's details, the timer, a close button and the speed arrows. The second
 * is shown when the replay has ended and holds the replay and close buttons. Callers switch
 * between them through the exposed container objects. Each of the five button events is backed by
 * its own OneListener, which is hooked to its button in OnEnable and unhooked in OnDisable.
 * Property setters write directly to the serialized UI elements.
 */
using System;
using Pirates.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class HUDBattleReplayView : MonoBehaviour
    {
        /// <summary>
        /// Panel shown while the replay is running; the mediator hides it when the fight ends.
        /// </summary>
        [SerializeField]
        [Header("REPLAY PROCESS CONTAINER")]
        private GameObject _replayProcessContainer;

        [SerializeField]
        [Header("ENEMY")]
        private Text _enemyName;

        [SerializeField]
        private Text _enemyClanName;

        [SerializeField]
        private GerbView _enemyClanGerb;

        [SerializeField]
        private Text _enemyRating;

        [Header("TIME")]
        [SerializeField]
        private Text _timeTitle;

        [SerializeField]
        private Text _time;

        [SerializeField]
        private GameObject _timeEnabled;

        [Header("BUTTONS")]

        [SerializeField]
        private ButtonLabel _closeButton;

        /// <summary>
        /// Controls for the replay speed: the title, the multiplier text and the left and right
        /// arrows that lower or raise the speed.
        /// </summary>
        [SerializeField]
        [Header("REPLAY")]
        private Text _replayTitle;

        [SerializeField]
        private Text _multiply;

        [SerializeField]
        private Button _leftButton;

        [SerializeField]
        private Button _rightButton;

        /// <summary>
        /// Panel with the replay and close buttons. The mediator shows it only after the fight
        /// ends, and only for a replay.
        /// </summary>
        [SerializeField]
        [Header("REPLAY PROCESS CONTAINER")]
        private GameObject _replayContainer;

        [SerializeField]
        private Button _replayButton;

        [SerializeField]
        private ButtonLabel _closeReplayButton;

        [SerializeField]
        private Text _replayText;

        /// <summary>
        /// One OneListener per button event; the event accessors below only forward to these.
        /// </summary>
        private readonly OneListener _closeListener = new OneListener();
        private readonly OneListener _leftListener = new OneListener();
        private readonly OneListener _rightListener = new OneListener();
        private readonly OneListener _replayButtonClick = new OneListener();
        private readonly OneListener _closeReplayClick = new OneListener();

        public event Action CLOSE
        {
            add
            {
                _closeListener.Add(value);
            }
            remove
            {
                _closeListener.Remove(value);
            }
        }

        public event Action LEFT
        {
            add
            {
                _leftListener.Add(value);
            }
            remove
            {
                _leftListener.Remove(value);
            }
        }

        public event Action RIGHT
        {
            add
            {
                _rightListener.Add(value);
            }
            remove
            {
                _rightListener.Remove(value);
            }
        }

        public event Action REPLAY_CLICK
        {
            add
            {
                _replayButtonClick.Add(value);
            }
            remove
            {
                _replayButtonClick.Remove(value);
            }
        }

        public event Action CLOSE_REPLAY_CLICK
        {
            add
            {
                _closeReplayClick.Add(value);
            }
            remove
            {
                _closeReplayClick.Remove(value);
            }
        }

        /// <summary>
        /// Exposed as a GameObject so the mediator can switch the whole panel on or off.
        /// </summary>
        public GameObject ReplayProcessContainer
        {
            get
            {
                return _replayProcessContainer;
            }
        }

        public string Name
        {
            get
            {
                return _enemyName.text;
            }
            set
            {
                _enemyName.text = value;
            }
        }

        public string ClanName
        {
            get
            {
                return _enemyClanName.text;
            }
            set
            {
                _enemyClanName.text = value;
            }
        }

        /// <summary>
        /// This setter does not change the emblem's active state; even a null gerb is simply passed
        /// to SetContent.
        /// </summary>
        public GerbEntity ClanGerb
        {
            set
            {
                _enemyClanGerb.SetContent(value);
            }
        }

        public string Rating
        {
            get
            {
                return _enemyRating.text;
            }
            set
            {
                _enemyRating.text = value;
            }
        }

        public string ButtonClose
        {
            get
            {
                return _closeButton.text;
            }
            set
            {
                _closeButton.text = value;
            }
        }

        public string TimeTitle
        {
            get
            {
                return _timeTitle.text;
            }
            set
            {
                _timeTitle.text = value;
            }
        }

        public string Time
        {
            get
            {
                return _time.text;
            }

            set
            {
                _time.text = value;
            }
        }

        public bool TimeEnabled
        {
            get
            {
                return _timeEnabled.activeSelf;
            }
            set
            {
                _timeEnabled.SetActive(value);
            }
        }

        public string ReplayTitle
        {
            get
            {
                return _replayTitle.text;
            }
            set
            {
                _replayTitle.text = value;
            }
        }

        /// <summary>
        /// Shows the speed text built by the mediator, for example "x2".
        /// </summary>
        public string Multiply
        {
            get
            {
                return _multiply.text;
            }
            set
            {
                _multiply.text = value;
            }
        }

        /// <summary>
        /// The finished-panel counterpart of ReplayProcessContainer, also switched by the mediator.
        /// </summary>
        public GameObject ReplayContainer
        {
            get
            {
                return _replayContainer;
            }
        }

        /// <summary>
        /// Caption of the replay button on the finished panel.
        /// </summary>
        public string ReplayFightText
        {
            get
            {
                return _replayText.text;
            }
            set
            {
                _replayText.text = value;
            }
        }

        public string CloseReplayButtonText
        {
            get
            {
                return _closeReplayButton.text;
            }
            set
            {
                _closeReplayButton.text = value;
            }
        }

        /// <summary>
        /// Removes the subscribers of the close event and of the two arrow events when the view is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            _closeListener.RemoveAll();
            _leftListener.RemoveAll();
            _rightListener.RemoveAll();
        }

        /// <summary>
        /// Hooks all five listeners when the component is enabled. OnDisable removes the same five,
        /// so clicks do not reach subscribers while the component is disabled.
        /// </summary>
        void OnEnable()
        {
            UIUtils.AddClickListener(_closeButton, _closeListener);
            UIUtils.AddClickListener(_leftButton, _leftListener);
            UIUtils.AddClickListener(_rightButton, _rightListener);
            UIUtils.AddClickListener(_replayButton, _replayButtonClick);
            UIUtils.AddClickListener(_closeReplayButton, _closeReplayClick);
        }

        void OnDisable()
        {
            UIUtils.RemoveClickListener(_closeButton, _closeListener);
            UIUtils.RemoveClickListener(_leftButton, _leftListener);
            UIUtils.RemoveClickListener(_rightButton, _rightListener);
            UIUtils.RemoveClickListener(_replayButton, _replayButtonClick);
            UIUtils.RemoveClickListener(_closeReplayButton, _closeReplayClick);
        }
    }
}
