/*
 * Renders one progress row from a Process: name, icon, countdown text, progress slider and action
 * button. SetData or the ProgressPanelEntities setter redraws name, button and icon. UpdateTime,
 * called per tick, redraws the timer, the slider and the button. Working out the button label also
 * writes Process.Condition, which the mediator reads when the button is clicked. Button and row
 * clicks are re-raised as events that carry the process.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.ProgressPanel
{
    /// <summary>
    /// Process view
    /// </summary>
    public class ProcessView : MonoBehaviour
    {
        [SerializeField]
        Image _icon;

        [SerializeField]
        Text _processName;

        [SerializeField]
        Text _timer;

        [SerializeField]
        Button _button;

        [SerializeField]
        Text _buttonText;

        [SerializeField]
        Slider _slider;

        [SerializeField]
        Button _onItemClick;

        [SerializeField]
        Image _buttonImage;

        [SerializeField]
        ShaderSwitcher _shaderSwitcher;

        /// <summary>
        /// Once the button has been pressed, GetButtonName no longer offers clan help, and the
        /// button shows SpeedUp unless the process can finish for free. Initialize clears it.
        /// </summary>
        bool _isButtonWasPresses;

        public event Action<Process> OnButtonClick;
        public event Action<Process> OnItemClick;

        void OnButtonClickHandler(Process process)
        {
            OnButtonClick.SafeInvoke(process);
        }

        void OnItemClickHandler(Process process)
        {
            OnItemClick.SafeInvoke(process);
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is done.
        /// </summary>
        /// <value><c>true</c> if this instance is done; otherwise, <c>false</c>.</value>
        public bool IsDone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        /// <value>The time format.</value>
        public Pirates.Utilities.TimeFormat TimeFormat { get; set; }

        /// <summary>
        /// Gets or sets the progress panel entities.
        /// </summary>
        /// <value>The progress panel entities.</value>
        public ProgressPanelEntities ProgressPanelEntities
        {
            get
            {
                return _progressPanelEntities;
            }
            // Assigning entities redraws the row immediately, which is how a localization change
            // reaches an existing row.
            set
            {
                _progressPanelEntities = value;
                SetContent();
            }
        }
        private ProgressPanelEntities _progressPanelEntities;

        /// <summary>
        /// Gets or sets the process.
        /// </summary>
        /// <value>The process.</value>
        public Process Process
        {
            get
            {
                return _process;
            }
            // Unlike SetData, assigning here does not redraw the row.
            set
            {
                _process = value;
            }
        }

        private Process _process = null;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is able to use.
        /// </summary>
        /// <value><c>true</c> if this instance is able to use; otherwise, <c>false</c>.</value>
        public bool IsAbleToUse
        {
            // Write-only. It passes the inverted value to the shader switcher, so an unusable
            // button calls Switch(true).
            set
            {
                if (_shaderSwitcher)
                {
                    _shaderSwitcher.Switch(!value);
                }
            }
        }

        #region Properties for view

        internal Button Button
        {
            get { return _button; }
        }

        /// <summary>
        /// Gets the name of the get process.
        /// </summary>
        /// <value>The name of the get process.</value>
        private string GetProcessName
        {
            // Returns null when there is no process or no entities, and for any process type
            // without a label case below.
            get
            {
                if (!_process || !ProgressPanelEntities)
                {
                    return null;
                }

                switch (_process.ProcessType)
                {
                    case Pirates.Types.ProcessType.ArtifCreation:
                        return ProgressPanelEntities.ArtifCreation;
                    case Pirates.Types.ProcessType.BldngChType:
                        return ProgressPanelEntities.BldngChType;
                    case Pirates.Types.ProcessType.BldngConstruction:
                        return ProgressPanelEntities.BldngConstruction;
                    case Pirates.Types.ProcessType.BldngUpgrade:
                        return ProgressPanelEntities.BldngUpgrade;
                    case Pirates.Types.ProcessType.ClanHelp:
                        return ProgressPanelEntities.ClanHelp;
                    case Pirates.Types.ProcessType.ResearchUpgrade:
                        return ProgressPanelEntities.ResearchUpgrade;
                    case Pirates.Types.ProcessType.UnitCreation:
                        return ProgressPanelEntities.UnitCreation;
                    case Pirates.Types.ProcessType.UnitHeal:
                        return ProgressPanelEntities.UnitHeal;
                    case Pirates.Types.ProcessType.March:
                        return ProgressPanelEntities.March;
                    case Pirates.Types.ProcessType.ReturnedMarch:
                        return ProgressPanelEntities.ReturnedMarch;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the get button sprite.
        /// </summary>
        /// <value>The get button sprite.</value>
        private AsyncSprite GetButtonSprite
        {
            // Reads the Condition last written by GetButtonName. UpdateButtonView reads the label
            // first, so the sprite matches the label.
            get
            {
                if (_process == null || ProgressPanelEntities == null)
                {
                    return null;
                }

                switch (_process.Condition)
                {
                    case Pirates.Types.ProcessCondition.ClanHelp:
                        return ProgressPanelEntities.ButtonBackgrounds[1];
                    case Pirates.Types.ProcessCondition.FreeFinish:
                        return ProgressPanelEntities.ButtonBackgrounds[0];
                    case Pirates.Types.ProcessCondition.SpeedUp:
                        return ProgressPanelEntities.ButtonBackgrounds[2];
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the get icon sprite.
        /// </summary>
        /// <value>The get icon sprite.</value>
        private AsyncSprite GetIconSprite
        {
            // Indices go through GetSprite, so a short icon array yields null instead of an
            // out-of-range error.
            get
            {
                if (_process == null ||
                    ProgressPanelEntities == null ||
                    ProgressPanelEntities.ProcessIcons.IsNullOrEmpty())
                {
                    return null;
                }

                switch (_process.ProcessType)
                {
                    case Pirates.Types.ProcessType.ResearchUpgrade:
                        return GetSprite(0);
                    case Pirates.Types.ProcessType.BldngConstruction:
                        return GetSprite(1);
                    case Pirates.Types.ProcessType.BldngUpgrade:
                        return GetSprite(1);
                    case Pirates.Types.ProcessType.BldngChType:
                        return GetSprite(1);
                    case Pirates.Types.ProcessType.UnitCreation:
                        return GetSprite(2);
                    case Pirates.Types.ProcessType.ArtifCreation:
                        return GetSprite(3);
                    case Pirates.Types.ProcessType.UnitHeal:
                        return GetSprite(4);
                    case Pirates.Types.ProcessType.ClanHelp:
                        return GetSprite(5);
                    case Pirates.Types.ProcessType.ReturnedMarch:
                        return GetSprite(6);
                    case Pirates.Types.ProcessType.March:
                        return GetSprite(6);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the name of the get button.
        /// </summary>
        /// <value>The name of the get button.</value>
        private string GetButtonName
        {
            // Priority order: free finish, then SpeedUp once pressed, then clan help if eligible,
            // else SpeedUp. For example, an unfinished unit creation by a clan member with no
            // request yet shows ClanHelp. After a click it shows SpeedUp.
            get
            {
                if (_process == null || !ProgressPanelEntities)
                {
                    return null;
                }

                if (CanBeFree)
                {
                    _process.Condition = Pirates.Types.ProcessCondition.FreeFinish;
                    return ProgressPanelEntities.Free;
                }

                if (_isButtonWasPresses)
                {
                    _process.Condition = Pirates.Types.ProcessCondition.SpeedUp;
                    return ProgressPanelEntities.SpeedUp;
                }

                if (AbleToClanHelp)
                {
                    _process.Condition = Pirates.Types.ProcessCondition.ClanHelp;
                    return ProgressPanelEntities.ClanHelp;
                }
                _process.Condition = Pirates.Types.ProcessCondition.SpeedUp;
                return ProgressPanelEntities.SpeedUp;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is able to clan help.
        /// </summary>
        /// <value><c>true</c> if this instance is able to clan help; otherwise, <c>false</c>.</value>
        bool AbleToClanHelp
        {
            get
            {
                // Only unit creation, building upgrade and building construction qualify, and only
                // for a clan member who has not already requested help.
                return _process == null ?
                    false :
                    (_process.ProcessType == Pirates.Types.ProcessType.UnitCreation ||
                        _process.ProcessType == Pirates.Types.ProcessType.BldngUpgrade ||
                        _process.ProcessType == Pirates.Types.ProcessType.BldngConstruction) &&
                            _process.IsInClan &&
                            !_process.IsHelpRequested;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be free.
        /// </summary>
        /// <value><c>true</c> if this instance can be free; otherwise, <c>false</c>.</value>
        bool CanBeFree
        {
            get
            {
                // A process without a timer can never finish for free.
                if (_process == null || _process.IRemainingTime == null)
                {
                    return false;
                }

                return _process.IRemainingTime.CanComplete;
            }
        }

        #endregion

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// The listeners added here are removed in OnDestroy.
        /// </summary>
        void Start()
        {
            if (_button)
            {
                _button.onClick.AddListener(OnButton);
            }

            if(_onItemClick)
            {
                _onItemClick.onClick.AddListener(OnItem);
            }
        }

        void OnDestroy()
        {
            if (_button)
            {
                _button.onClick.RemoveListener(OnButton);
            }

            if (_onItemClick)
            {
                _onItemClick.onClick.RemoveListener(OnItem);
            }
        }
        #endregion

        /// <summary>
        /// Resets the per-row flags but keeps the current process and entities.
        /// </summary>
        public void Initialize()
        {
            _isButtonWasPresses = false;
            IsDone = false;
            IsHidden = false;
        }

        public void RefreshData()
        {
            SetData(_process);
        }

        public void SetData(Process process)
        {
            _process = process;
            SetContent();
        }

        public void UpdateTime()
        {
            if (!_process || _process.IRemainingTime == null)
            {
                return;
            }

            // The sign of TotalTime only sets the slider direction, and the magnitudes drive the
            // values. Total 100 with remaining 25 gives 0.75, left to right. Total -100 gives the
            // same 0.75, right to left. Mathf.Sign of 0 is 1.
            int sign = (int)Mathf.Sign(_process.IRemainingTime.TotalTime);
            float remainingTime = Mathf.Abs(_process.IRemainingTime.RemainingTime);
            // The cast truncates the total, so 100.7 becomes 100 before the ratio is taken.
            float totalTime = (int)Mathf.Abs(_process.IRemainingTime.TotalTime);

            if (_timer && TimeFormat != null)
            {
                _timer.text = TimeFormat.BuildFormat(remainingTime, false, true, true, true, true);
            }
            if(_slider)
            {
                _slider.value = (totalTime - remainingTime) / totalTime;
                _slider.direction = sign > 0 ? Slider.Direction.LeftToRight : Slider.Direction.RightToLeft;
            }

            // Refreshing the button every tick lets it switch to free finish as soon as the timer
            // allows completion.
            UpdateButtonView();
        }

        private void SetContent()
        {
            if (_processName)
            {
                _processName.text = GetProcessName;
            }

            UpdateButtonView();
            UpdateIcon();
        }

        /// <summary>
        /// The event is raised before the pressed flag is set, so the handler sees the Condition of
        /// the label that was clicked. The redraw after it picks the next label.
        /// </summary>
        void OnButton()
        {
            OnButtonClickHandler(_process);
            _isButtonWasPresses = true;
            UpdateButtonView();
        }

        void UpdateButtonView()
        {
            if (_buttonText)
            {
                _buttonText.text = GetButtonName;
            }

            if (_buttonImage)
            {
                _buttonImage.SetSprite(GetButtonSprite);
            }

            // The button is greyed only for SpeedUp while under attack, the same case the mediator
            // answers with an error.
            IsAbleToUse = !(_process && _process.Condition == Pirates.Types.ProcessCondition.SpeedUp && _process.IsUnderAttack);
        }

        void UpdateIcon()
        {
            if (_icon)
            {
                _icon.SetSprite(GetIconSprite);
            }
        }

        void OnItem()
        {
            OnItemClickHandler(_process);
        }

        /// <summary>
        /// Returns null when entities or icons are missing or the index is past the end of the
        /// array.
        /// </summary>
        AsyncSprite GetSprite(int index)
        {
            return ProgressPanelEntities == null ||
                    ProgressPanelEntities.ProcessIcons.IsNullOrEmpty() ? 
                        null :
                        ProgressPanelEntities.ProcessIcons.Length > index ?
                            ProgressPanelEntities.ProcessIcons[index] : null;
        }
    }
}
