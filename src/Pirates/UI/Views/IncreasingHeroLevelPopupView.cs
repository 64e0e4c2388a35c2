/*
 * Displays the hero level-up popup and reports reward button clicks through OnGetRewardClick. The
 * LocalizationData setter applies the static labels at once. SetData then writes the level, icon,
 * skill point gains, power and gems. The level line joins the localized label with the number, so
 * localization must be set before SetData. A missing label reference is skipped rather than
 * causing a failure.
 */
using Pirates.UI.IncreaseHeroLevel.Data;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class IncreasingHeroLevelPopupView : BaseWindowView
    {
        [SerializeField] private Button _getReward;
        [SerializeField] private Image _heroIcon;
        [SerializeField] private Text _heroResivedLbl;
        [SerializeField] private Text _levelLbl;
        [SerializeField] private Text _rewardLbl;
        [SerializeField] private Text _skillPointLbl;
        [SerializeField] private Text _skillPointValueLbl;
        [SerializeField] private Text _powerLbl;
        [SerializeField] private Text _powerValueLbl;
        [SerializeField] private Text _gemsLbl;
        [SerializeField] private Text _gemsValueLbl;
        [SerializeField] private Text _buttonLbl;

        private LocalizationData _localizationData;

        public event Action OnGetRewardClick;

        /// <summary>
        /// Forwards the click only when a handler is subscribed.
        /// </summary>
        private void OnGetRewardClickHandler()
        {
            if (OnGetRewardClick != null)
            {
                OnGetRewardClick();
            }
        }

        public LocalizationData LocalizationData
        {
            set
            {
                _localizationData = value;

                SetLocalization();
            }
        }

        private int Level
        {
            set
            {
                // With no label, or no localization yet, the level text is left as it was.
                // Otherwise level 7 shows the Level label, a space and 7.
                if(_levelLbl == null || _localizationData == null)
                {
                    return;
                }

                _levelLbl.text = string.Format("{0} {1}", _localizationData.Level, value);
            }
        }

        private AsyncSprite Icon
        {
            set
            {
                if (_heroIcon != null)
                {
                    _heroIcon.SetSprite(value);
                }
            }
        }

        public string FormatedSkillPoints
        {
            set
            {
                if (_skillPointValueLbl != null)
                {
                    _skillPointValueLbl.text = value;
                }
            }
        }

        public int Power
        {
            set
            {
                if (_powerValueLbl != null)
                {
                    // Shows the gain with a plus sign, so 15 becomes +15. Gems is formatted the
                    // same way.
                    _powerValueLbl.text = string.Format("+{0}", value);
                }
            }
        }

        public int Gems
        {
            set
            {
                if (_gemsValueLbl != null)
                {
                    _gemsValueLbl.text = string.Format("+{0}", value);
                }
            }
        }

        public void SetData(IncreaseHeroLevelData data)
        {
            // A null data object leaves every field unchanged.
            if (data == null)
            {
                return;
            }

            Level = data.Level;
            Icon = data.Icon;
            // Both gains share one label as rich text. For 3 skill points and 1 monster skill
            // point it reads +3/+1, with each part wrapped in its own color tag.
            FormatedSkillPoints = string.Format("<color=#b163ff>+{0}</color>/<color=#ff1235>+{1}</color>", data.SkillPoints, data.MonsterSkillPoints);
            Power = data.Power;
            Gems = data.Gems;
        }

        /// <summary>
        /// Applies each localized string to its label. The level label is not set here because the
        /// Level setter writes it together with the number.
        /// </summary>
        private void SetLocalization()
        {
            if (_localizationData == null)
            {
                return;
            }

            if (_heroResivedLbl != null)
            {
                _heroResivedLbl.text = _localizationData.HeroGot;
            }

            if(_rewardLbl != null)
            {
                _rewardLbl.text = _localizationData.Rewards;
            }

            if(_skillPointLbl != null)
            {
                _skillPointLbl.text = _localizationData.SkillPoints;
            }

            if(_powerLbl != null)
            {
                _powerLbl.text = _localizationData.Power;
            }

            if (_gemsLbl != null)
            {
                _gemsLbl.text = _localizationData.Gems;
            }

            if(_buttonLbl != null)
            {
                _buttonLbl.text = _localizationData.GetReward;
            }
        }

        private void Start()
        {
            if (_getReward != null)
            {
                // The listener added here is removed in OnDestroy.
                _getReward.onClick.AddListener(OnGetRewardClickHandler);
            }
        }

        protected override void OnDestroy()
        {
            if (_getReward != null)
            {
                _getReward.onClick.RemoveListener(OnGetRewardClickHandler);
            }
        }
    }
}
