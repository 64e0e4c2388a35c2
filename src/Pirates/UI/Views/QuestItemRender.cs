/*
 * One row of a quest list. The caller passes a QuestItemData to SetData, which stores its Clone,
 * and a QuestWindowEntity for labels. Setting WindowEntity reruns SetData with the stored data, so
 * the labels fill in whichever of the two arrives first. The row switches among perform, speed-up
 * and pick-up layouts by showing and hiding buttons, timers and slider. Button clicks go out
 * through the three events as the quest Id. Reward views are reused: Dispose moves them to a spare
 * list that AddReward draws from before it creates a new one, and CleanAllUseLessRewards returns
 * the spares to the pool.
 */
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Supports;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class QuestItemRender : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private Text _questDescription;

        [SerializeField]
        private Image _questIcon;

        [SerializeField]
        private Image[] _questColorIcons;

        [SerializeField]
        private Slider _progressSlider;

        [SerializeField]
        private Button _rewardButton;

        [SerializeField]
        private Button _speedUpButton;

        [SerializeField]
        private Button _performButton;

        [SerializeField]
        private VerticalLayoutGroup _rewardContainer;

        [SerializeField]
        private QuestRewardView _rewardPrefab;

        [SerializeField]
        private Button _buttonComponent;

        [SerializeField]
        private Text _performTimer;

        [SerializeField]
        private Text _progressTimer;

        [SerializeField]
        private Text _performButtonLabel;

        [SerializeField]
        private Text _rewardButtonLabel;

        [SerializeField]
        private Text _speedUpButtonLabel;

        [Space(10f),SerializeField]
        private Text _rewardText;

        [SerializeField]
        private Text _rewardTextMain;

        [SerializeField]
        private ItemRewardView[] _itemRewardsView;

        [Space(10f),SerializeField]
        private ShaderSwitcher _performButtonShaderSwitcher;

        [SerializeField]
        private Text _typeLbl;

        [SerializeField]
        private Text _typeName;

        [SerializeField]
        private Text _timeLbl;

        [SerializeField]
        private Text _compleateLbl;

        [SerializeField]
        private GameObject _getRewardWrapper;

        [SerializeField]
        private Text _questCompleted;

        [SerializeField]
        private Text _showMoreText;

        [SerializeField]
        private Text _hideText;

        [Space(10f),SerializeField]
        private Toggle _rewardSwitcher;
        #endregion

        #region Private Fields
        /// <summary>
        /// Holds the result of data.Clone(), not the reference passed to SetData; Data, the click
        /// handlers and OnRewardToggleChanged read it.
        /// </summary>
        private QuestItemData _data;
        private QuestWindowEntity _windowEntity;

        /// <summary>
        /// Reward views now attached to the row; Dispose moves them all into _useLessRewards.
        /// </summary>
        private List<QuestRewardView> _rewards = new List<QuestRewardView>();
        /// <summary>
        /// Spare reward views, still parented and active, that GetQuestReward hands out first,
        /// oldest first.
        /// </summary>
        private List<QuestRewardView> _useLessRewards = new List<QuestRewardView>();

        /// <summary>
        /// Each event below adds and removes its handlers through one of these, and Dispose drops
        /// every subscriber at once.
        /// </summary>
        private readonly OneListener<int> _onPerformClick = new OneListener<int>();
        private readonly OneListener<int> _onPickUpReward = new OneListener<int>();
        private readonly OneListener<int> _onSpeedUp = new OneListener<int>();

        #endregion

        #region Proper

        public event Action<int> PERFORM_CLICK
        {
            add { _onPerformClick.Add(value); }
            remove { _onPerformClick.Remove(value); }
        }

        public event Action<int> PICK_UP_REWARD_CLICK
        {
            add { _onPickUpReward.Add(value); }
            remove { _onPickUpReward.Remove(value); }
        }

        public event Action<int> SPEED_UP_CLICK
        {
            add { _onSpeedUp.Add(value); }
            remove { _onSpeedUp.Remove(value); }
        }

        public QuestItemData Data { get { return _data; } }

        public string PerformButtonText { set { if(_performButtonLabel) _performButtonLabel.text = value; } }

        /// <summary>
        /// The setter rewrites every label from the new entity, using the data already stored; with
        /// no data stored yet, SetData returns at its first check.
        /// </summary>
        public QuestWindowEntity WindowEntity
        {
            get
            {
                return _windowEntity;
            }
            set
            {
                _windowEntity = value;
                SetData(_data);
            }
        }
        #endregion

        #region Public Methods
        public void Initialize()
        {
        }

        /// <summary>
        /// Resets the row to perform mode and drops its subscribers before the row is reused.
        /// Reward views are not hidden or pooled here; they wait in the spare list until AddReward
        /// reuses them or CleanAllUseLessRewards pools them.
        /// </summary>
        public void Dispose()
        {
            SetPerformMode();
            _onPerformClick.RemoveAll();
            _onPickUpReward.RemoveAll();
            _onSpeedUp.RemoveAll();
            _useLessRewards.AddRange(_rewards);
            _rewards.Clear();
        }


        public void SetData(QuestItemData data)
        {
            // No data leaves the previous _data and all texts as they were.
            if (!data) return;
            _data = data.Clone() as QuestItemData;
            _questDescription.text = data.LocalizedDescription;
            if (_progressSlider)
            {
                _progressSlider.minValue = data.MinQuestValue;
                _progressSlider.maxValue = data.MaxQuestValue;
                _progressSlider.value = data.RemainingTime;
            }
            // Inactive quests get the switched shader, and the perform button stops taking clicks,
            // but its GameObject stays visible because only the component's enabled flag changes.
            if(_performButtonShaderSwitcher)
            _performButtonShaderSwitcher.Switch(!data.IsActive);
            if (_performButton) _performButton.enabled = data.IsActive;
            // The labels below need WindowEntity. Until it is set, only the description, slider
            // and button state are filled.
            if (!WindowEntity) return;
            if (_performButtonLabel) _performButtonLabel.text = WindowEntity.Perform;
            if (_speedUpButtonLabel) _speedUpButtonLabel.text = WindowEntity.SpeedUp;
            if (_rewardButtonLabel) _rewardButtonLabel.text = WindowEntity.QuestGetReward;
            if (_rewardText) _rewardText.text = WindowEntity.QuestReward;
            if (_rewardTextMain) _rewardTextMain.text = WindowEntity.QuestReward;
            if (_typeLbl) _typeLbl.text = WindowEntity.QuestType;
            // A level missing from LevelToLocalizationName leaves the type name text unchanged.
            if (_typeName && WindowEntity!=null && WindowEntity.LevelToLocalizationName.ContainsKey(data.Level)) _typeName.text = WindowEntity.LevelToLocalizationName[data.Level];
            if (_timeLbl) _timeLbl.text = WindowEntity.QuestTime;
            if (_compleateLbl) _compleateLbl.text = WindowEntity.QuestCompleted;
            if (_questCompleted) _questCompleted.text = WindowEntity.QuestCompleted;
            if (_showMoreText) _showMoreText.text = WindowEntity.ShowMore;
            if (_hideText) _hideText.text = WindowEntity.HideAll;
        }

        public void SetQuestIcon(AsyncSprite icon)
        {
            if (!_questIcon) return;
            // A null icon hides the image; the sprite is still passed on.
            _questIcon.enabled = icon != null;
            _questIcon.SetSprite(icon);
        }

        public void SetGlowColor(Color color)
        {
            if(_questColorIcons!=null && _questColorIcons.Length>0)
            foreach (var glow in _questColorIcons)
            {
                if (glow == null) continue;
                // A null entry in the array is skipped, so the remaining glows still get the
                // color.
                glow.color = color;
            }
        }

        /// <summary>
        /// The slider fills as time runs out. With maxValue 600 and remainingTime 150, the value
        /// becomes 450.
        /// </summary>
        public void UpdateProgress(float remainingTime, string remainingTimeFormatted)
        {
            if (_progressSlider)
                _progressSlider.value = _progressSlider.maxValue - remainingTime;
            if (_progressTimer)
                _progressTimer.text = remainingTimeFormatted;
        }

        /// <summary>
        /// Reuses a spare view when there is one, otherwise makes one from the prefab. It then puts
        /// the view under the reward container and fills it with icon, name and formatted count.
        /// </summary>
        public void AddReward(QuestReward data,AsyncSprite rewardIcon)
        {
            if (!_rewardPrefab) return;
            var reward = GetQuestReward();
            if (reward)
            {
                // worldPositionStays is false, so the view takes its layout place in the container
                // and does not keep its old world position; reused views already under the
                // container are not moved.
                if (reward.transform.parent != _rewardContainer.transform)
                    reward.transform.SetParent(_rewardContainer.transform, false);

                // Scale is reset because a new or reused view may come with a different scale.
                reward.transform.localScale = Vector3.one;
                reward.SetData(rewardIcon, data.Name, data.FormatedCount);
            }
            _rewards.Add(reward);
        }

        public void CleanAllUseLessRewards()
        {
            foreach (var r in _useLessRewards)
            {
                // Views already destroyed are skipped and still cleared from the list.
                if (!r) continue;
                r.PutInPool();
            }
            _useLessRewards.Clear();
        }

        /// <summary>
        /// Fills the fixed slots in _itemRewardsView by index. With 3 slots and 2 rewards, slots 0
        /// and 1 are shown and filled and slot 2 is hidden. A null or empty array returns before
        /// any slot is touched, so slots keep their previous state. So does a slot whose reward
        /// entry is null.
        /// </summary>
        public void AddMainReward(QuestReward[] rewards)
        {
            if (rewards.IsNullOrEmpty()) return;
            for (int i = 0; i < _itemRewardsView.Length; i++)
            {
                if (_itemRewardsView[i] == null) continue;
                if (i >= rewards.Length)
                {
                    _itemRewardsView[i].gameObject.SetActive(false);
                    continue;
                }
                if (rewards[i] == null) continue;
                _itemRewardsView[i].gameObject.SetActive(true);
                _itemRewardsView[i].Icon = rewards[i].Icon;
                _itemRewardsView[i].Qunatity = PriceFormat.Format(rewards[i].count);
            }
            
        }


        /// <summary>
        /// Layout for a finished quest: the reward button, the completed label and the reward
        /// wrapper are shown; timers, slider and the other buttons are hidden.
        /// </summary>
        public void SetPickUpMode()
        {
            if (_performTimer)
                _performTimer.gameObject.SetActive(false);

            if (_progressSlider)
                _progressSlider.gameObject.SetActive(false);

            if (_rewardButton)
                _rewardButton.gameObject.SetActive(true);

            if (_speedUpButton)
                _speedUpButton.gameObject.SetActive(false);

            if (_performButton)
                _performButton.gameObject.SetActive(false);

            if (_compleateLbl)
                _compleateLbl.gameObject.SetActive(true);

            // Hides the timer's parent as well as the timer, so the whole timer area disappears.
            if (_performTimer && _performTimer.transform.parent)
                _performTimer.transform.parent.gameObject.SetActive(false);

            if(_getRewardWrapper)
                _getRewardWrapper.SetActive(true);
        }

        /// <summary>
        /// Also called from Dispose, so it has to work on a row in any state. It reads _data for
        /// the timer text only once SetData has run.
        /// </summary>
        public void SetPerformMode()
        {
            if(_progressSlider)
                _progressSlider.gameObject.SetActive(false);

            if (_rewardButton)
                _rewardButton.gameObject.SetActive(false);

            if (_speedUpButton)
                _speedUpButton.gameObject.SetActive(false);

            if (_performButton)
                _performButton.gameObject.SetActive(true);

            if(_compleateLbl)
            _compleateLbl.gameObject.SetActive(false);

            if (_getRewardWrapper)
                _getRewardWrapper.SetActive(false);

            if(_performTimer && _performTimer.transform.parent)
            {
                // Both the parent and the timer are reopened, because pick-up mode hides both and
                // speed-up mode hides the parent.
                _performTimer.transform.parent.gameObject.SetActive(true);
                _performTimer.gameObject.SetActive(true);
                if (_data != null)
                    _performTimer.text = _data.MaxQuestValueFormatted;
            }
        }

        /// <summary>
        /// Layout for a running quest, with the slider, the remaining-time text and the speed-up
        /// button. It reads _data without a null check, so it must follow SetData.
        /// </summary>
        public void SpeedUpMode()
        {
            if (_progressTimer)
                _progressTimer.text = Pirates.Utilities.TimeFormat.Format(_data.RemainingTime);

            if (_performTimer && _performTimer.transform.parent)
                _performTimer.transform.parent.gameObject.SetActive(false);

            if (_progressSlider)
            {
                _progressSlider.gameObject.SetActive(true);
                _progressSlider.value = _data.RemainingTime;
            }

            if (_rewardButton)
                _rewardButton.gameObject.SetActive(false);

            if (_speedUpButton)
                _speedUpButton.gameObject.SetActive(true);

            if (_performButton)
                _performButton.gameObject.SetActive(false);

            if (_compleateLbl)
                _compleateLbl.gameObject.SetActive(false);

            if (_getRewardWrapper)
                _getRewardWrapper.SetActive(false);
        }

        /// <summary>
        /// Sets the reward toggle from the caller's flag; a missing toggle makes this do nothing.
        /// </summary>
        public void SetActiveRewards(bool flag)
        {
            if (!_rewardSwitcher) return;
            _rewardSwitcher.isOn = flag;
        }

        public void OnRewardToggleChanged()
        {
            if (!_rewardSwitcher) return;
            // Writes the toggle state into the stored copy that Data returns. It needs SetData to
            // have run first.
            _data.IsRewardsVisible = _rewardSwitcher.isOn;
        }

      
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the first spare view when there is one, otherwise a new instance from the
        /// prefab. The result is null when no prefab is set.
        /// </summary>
        private QuestRewardView GetQuestReward()
        {
            if (!_rewardPrefab) return null;
            if(_useLessRewards.IsNullOrEmpty())
                return _rewardPrefab.GetInstance<QuestRewardView>();

            var reward = _useLessRewards[0];
            _useLessRewards.Remove(reward);
            return reward;
        }
        #endregion

        #region Handlers
        private void OnSpeedUpClick()
        {
            // These handlers send Data.Id, so a click before SetData would read a null _data.
            _onSpeedUp.Invoke(Data.Id);
        }

        private void OnPickRewardClick()
        {
            _onPickUpReward.Invoke(Data.Id);
        }

        private void OnPerformClick()
        {
            _onPerformClick.Invoke(Data.Id);
        }

        private void OnQuestClick()
        {
            // isActiveAndEnabled is true only while the container is active in the hierarchy and
            // enabled. So a visible reward panel gets hidden, and a hidden one gets shown.
            _rewardContainer.transform.parent.gameObject.SetActive(!_rewardContainer.isActiveAndEnabled);
        }

        #endregion

        private void Start()
        {
            // Each button is optional. OnDestroy removes exactly the listeners added here.
            if(_performButton)
            _performButton.onClick.AddListener(OnPerformClick);
            if(_rewardButton)
            _rewardButton.onClick.AddListener(OnPickRewardClick);
            if(_speedUpButton)
            _speedUpButton.onClick.AddListener(OnSpeedUpClick);

            if(_buttonComponent)
            _buttonComponent.onClick.AddListener(OnQuestClick);
        }


        private void OnDestroy()
        {
            if(_performButton)
            _performButton.onClick.RemoveListener(OnPerformClick);
            if(_rewardButton)
            _rewardButton.onClick.RemoveListener(OnPickRewardClick);
            if(_speedUpButton)
            _speedUpButton.onClick.RemoveListener(OnSpeedUpClick);

            if(_buttonComponent)
            _buttonComponent.onClick.RemoveListener(OnQuestClick);
        }
    }
}
