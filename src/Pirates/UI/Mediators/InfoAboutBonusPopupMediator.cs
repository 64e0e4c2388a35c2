/*
 * Shows the bonus info popup. Each show checks that the window data is a BonusInfo, then gives the
 * view a fresh set of localized labels followed by the data. The view uses the data for its title
 * and description. The view's close button is wired to the base Back handler from Mediate to
 * UnMediate.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.InfoBonusData;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoAboutBonusPopupMediator : BaseWindowMediator<InfoAboutBonusPopupView>
    {
        [Inject] private LocalizationManager _localizationManager;

        private BonusInfo _data;

        /// <summary>
        /// Builds a new localization object on every read. It returns null when there is no
        /// localization manager, and the view then leaves its labels unchanged.
        /// </summary>
        public BonusInfoLocalization _bonusInfoLocalization
        {
            get 
            {
                if(_localizationManager == null)
                {
                    return null;
                }

                return new BonusInfoLocalization
                {
                    Artifacts = _localizationManager.Get("artifacts"),
                    ArtifactsBns = _localizationManager.Get("artifacts_bns"),
                    Researches = _localizationManager.Get(UIText.Researches),
                    ResearchesBns = _localizationManager.Get("researches_bns"),
                    Skills = _localizationManager.Get("skills"),
                    SkillsBns = _localizationManager.Get("skills_bns"),
                    Vip = _localizationManager.Get("vip"),
                    VipBns = _localizationManager.Get("vip_bns"),
                    Close = _localizationManager.Get(UIText.Close)
                };
            }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            if(Target != null)
            {
                Target.OnCloseButton += Back;
            }
        }

        public override void UnMediate()
        {
            base.UnMediate();

            if (Target != null)
            {
                Target.OnCloseButton -= Back;
            }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _data = Data as BonusInfo;
            // Any other data type closes the popup immediately.
            if(_data == null)
            {
                Close(false);
                return;
            }

            if (Target != null)
            {
                // Labels are assigned before SetData because SetData is what applies them.
                Target.BonusInfoLocalization = _bonusInfoLocalization;
                Target.SetData(_data);
            }
        }
    }
}
