/*
 * Displays the bonus info popup. The title and description come from the buff in the window data.
 * Each of the four sources gets a button label and a bonus text, and the close button gets a
 * label, all taken from BonusInfoLocalization. Close clicks are raised through OnCloseButton, with
 * the listener added in Start and removed in OnDestroy. A missing label reference is skipped.
 */
using Pirates.UI.Entity;
using Pirates.UI.InfoBonusData;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoAboutBonusPopupView : BaseWindowView
    {
        [SerializeField] private Text _description;

        [SerializeField] private Text _thingsButtonText;
        [SerializeField] private Text _thingsDescriptionText;

        [SerializeField] private Text _researchButtonText;
        [SerializeField] private Text _researchDescriptionText;

        [SerializeField] private Text _skillsButtonText;
        [SerializeField] private Text _skillsDescriptionText;

        [SerializeField] private Text _vipButtonText;
        [SerializeField] private Text _vipDescriptionText;

        [SerializeField] private Button _closeBtn;
        [SerializeField] private Text _closeBtnText;

        public event Action OnCloseButton;

        private void OnCloseBtnHandler()
        {
            if(OnCloseButton != null)
            {
                OnCloseButton();
            }
        }

        /// <summary>
        /// Only this view can read it. It must be assigned before SetData, which applies it;
        /// otherwise the labels keep their text.
        /// </summary>
        public BonusInfoLocalization BonusInfoLocalization
        {
            private get;
            set;
        }

        public void SetData(BonusInfo info)
        {
            if(info == null)
            {
                return;
            }

            // Labels are applied on every SetData, so each show uses the localization assigned for
            // it.
            SetLocalization();

            // The title is the buff type name, and the description is the actor type name.
            TitleLabel = info.BuffEntity.BuffTypeName;

            if(_description)
            {
                _description.text = info.BuffEntity.ActorTypeName;
            }
        }

        private void Start()
        {
            if (_closeBtn)
            {
                _closeBtn.onClick.AddListener(OnCloseBtnHandler);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_closeBtn)
            {
                _closeBtn.onClick.RemoveListener(OnCloseBtnHandler);
            }
        }

        private void SetLocalization()
        {
            // Without localization, every label keeps its current text.
            if(BonusInfoLocalization == null)
            {
                return;
            }

            // The things labels show the artifacts strings.
            if(_thingsButtonText)
            {
                _thingsButtonText.text = BonusInfoLocalization.Artifacts;
            }

            if(_thingsDescriptionText)
            {
                _thingsDescriptionText.text = BonusInfoLocalization.ArtifactsBns;
            }

            if (_researchButtonText)
            {
                _researchButtonText.text = BonusInfoLocalization.Researches;
            }

            if (_researchDescriptionText)
            {
                _researchDescriptionText.text = BonusInfoLocalization.ResearchesBns;
            }

            if (_skillsButtonText)
            {
                _skillsButtonText.text = BonusInfoLocalization.Skills;
            }

            if (_skillsDescriptionText)
            {
                _skillsDescriptionText.text = BonusInfoLocalization.SkillsBns;
            }

            if (_vipButtonText)
            {
                _vipButtonText.text = BonusInfoLocalization.Vip;
            }

            if (_vipDescriptionText)
            {
                _vipDescriptionText.text = BonusInfoLocalization.VipBns;
            }

            if (_closeBtnText)
            {
                _closeBtnText.text = BonusInfoLocalization.Close;
            }
        }
    }
}
