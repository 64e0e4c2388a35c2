/*
 * Renders one achievement row. Setting Achievement fills the title, next-level message, level
 * stars, reward views and progress area from that object. The reward button's click is registered
 * in Start and removed in OnDestroy. A click re-raises OnGetRewardButtonClick with the stored
 * Achievement, so listeners receive the same object the row was built from. Reward views are
 * instantiated from a prefab into the reward container and kept in _rewards so ClearContent can
 * destroy them.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class AchievementScrollItem : MonoBehaviour
    {
        #region Variables
        [SerializeField] private Text _titel;
        [SerializeField] private ShaderSwitcher[] _stars;
        [SerializeField] private Text _toNextLevelLabel;
        [SerializeField] private AchievementRewardView _rewardPrefab;
        [SerializeField] private GameObject _rewardContainer;
        [SerializeField] private Button _getRewardButton;
        [SerializeField] private Slider _rewardProgresss;
        [SerializeField] private Text _progressLabel;

        /// <summary>
        /// Add and remove forward to the _onGetRewardButtonClick listener, which OnGetRewardClick
        /// invokes with the current achievement.
        /// </summary>
        public event Action<Achievement> OnGetRewardButtonClick
        {
            add { _onGetRewardButtonClick.Add(value); }
            remove { _onGetRewardButtonClick.Remove(value); }
        }
        private readonly OneListener<Achievement> _onGetRewardButtonClick = new OneListener<Achievement>();
        private Achievement _achievement;
        /// <summary>
        /// Reward views created by AddRewards; ClearContent walks this list to destroy them.
        /// </summary>
        List<AchievementRewardView> _rewards = new List<AchievementRewardView>();
        #endregion

        #region Methods
        #region Public
        /// <summary>
        /// Write-only; each assignment immediately fills the row from the new value.
        /// </summary>
        public Achievement Achievement
        {
            set
            {
                _achievement = value;
                SetAchievementContent();
            }
        }

        /// <summary>
        /// Destroys each non-null reward view with DestroyImmediate, so it is gone before the
        /// caller continues rather than at the end of the frame.
        /// </summary>
        public void ClearContent()
        {
            foreach (var reward in _rewards)
            {
                if (reward == null)
                    continue;
                PullObj(reward);
            }
        }
        #endregion

        #region Private
        private void SetAchievementContent()
        {
            if (_achievement == null)
            {

                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_achievement data is null");
                return;
            }

            if (_titel)
            {
                _titel.text = _achievement.Title;
            }


            if (_toNextLevelLabel)
            {
                _toNextLevelLabel.text = _achievement.NextLevelQuestMessage;
            }

            SetLevel(_achievement.Level);
            AddRewards(_achievement.AchievementRewards);
            SetAchievementProgress();
        }

        /// <summary>
        /// Maps levels 0 to 3 to star states. Level 0 switches every star true. Level 1 does the
        /// same, then switches star 0 false. Level 2 also switches star 2 false when it exists.
        /// Level 3 switches every star false, and any other level changes nothing. Example with
        /// three stars: level 2 leaves only star 1 switched true.
        /// </summary>
        private void SetLevel(int level)
        {
            if (_stars == null || _stars.Length == 0)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "stars data is null");
                return;
            }

            if (level == 0)
            {
                foreach (var star in _stars)
                {
                    if (!star)
                        continue;
                    star.Switch(true);
                }
            }
            else if (level == 1)
            {
                // Levels 1 and 2 reuse the level-0 pass to reset all stars before switching
                // individual ones, so states from an earlier level don't linger.
                SetLevel(0);
                if (_stars[0])
                {
                    _stars[0].Switch(false);
                }

            }
            else if (level == 2)
            {
                SetLevel(0);
                if (_stars[0])
                {
                    _stars[0].Switch(false);
                }

                // The length check keeps a row with fewer than three stars from indexing past the
                // array.
                if (_stars.Length > 2 && _stars[2])
                {
                    _stars[2].Switch(false);
                }
            }
            else if (level == 3)
            {
                foreach (var star in _stars)
                {
                    if (!star)
                        continue;
                    star.Switch(false);
                }
            }
        }

        /// <summary>
        /// Each non-null reward gets its own view from _rewardPrefab. A reward whose instantiation
        /// fails is skipped, so _rewards can hold fewer views than the array has entries.
        /// </summary>
        private void AddRewards(AchievementReward[] rewards)
        {
            if (rewards == null || rewards.Length == 0)
            {

                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_achievement data is null");
                return;
            }

            foreach (var reward in rewards)
            {
                if (reward == null)
                    continue;

                var temp = GetObj(_rewardPrefab);

                if (!temp)
                {
                    continue;
                }

                temp.SetReward(reward);
                temp.gameObject.SetParent(_rewardContainer);
                temp.gameObject.SetActive(true);
                // Local scale is set to one after parenting, whatever scale the new parent left it
                // with.
                temp.transform.localScale = Vector3.one;
                _rewards.Add(temp);
            }

        }

        private void SetAchievementProgress()
        {
            if (_achievement == null)
                return;
            // isActive shows the progress bar and hides the reward button's parent. The button
            // shows only while level is below 3 and progress has reached 1. Example: level 1 with
            // progress 1 shows the button. Level 1 with 0.5 shows the bar at 0.5 with the label
            // "50%/100%". Level 3 always shows the bar.
            var isActive = _achievement.Level >= 3 || _achievement.CurrentProgress < 1;
            if (_getRewardButton && _getRewardButton.transform.parent)
            {
                // The button's parent object is toggled rather than the button itself, so whatever
                // shares that parent shows and hides with it.
                _getRewardButton.transform.parent.gameObject.SetActive(!isActive);
            }

            if (_rewardProgresss)
            {
                _rewardProgresss.gameObject.SetActive(isActive);

                if (isActive)
                {
                    _rewardProgresss.value = _achievement.CurrentProgress;
                    if (_progressLabel)
                    {
                        _progressLabel.text = string.Format("{0}%/100%", _achievement.CurrentProgress * 100);
                    }
                }

                // At the level cap the bar's fill Image is tinted red.
                if (_achievement.Level >= 3)
                {
                    var img = _rewardProgresss.fillRect.GetComponent<Image>();
                    img.color = Color.red;
                }
            }
        }

        private T GetObj<T>(T prefab) where T : UnityEngine.Object
        {
            return Instantiate(prefab);
        }

        private void PullObj<T>(T obj) where T : UnityEngine.Object
        {
            DestroyImmediate(obj);
        }

        private void OnGetRewardClick()
        {
            _onGetRewardButtonClick.Invoke(_achievement);
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// The click listener is added in Start and removed in OnDestroy, tying the registration to
        /// the row's lifetime.
        /// </summary>
        private void Start()
        {
            if (_getRewardButton)
            {
                _getRewardButton.onClick.AddListener(OnGetRewardClick);
            }
        }

        private void OnDestroy()
        {
            if (_getRewardButton)
            {
                _getRewardButton.onClick.RemoveListener(OnGetRewardClick);
            }
        }
        #endregion
        #endregion
    }
}
