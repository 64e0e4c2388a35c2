/*
 * Base for tutorial steps that have the player construct a building through the guide UI. Do
 * queues showing the location and a check for whether a building of the given type and resource id
 * already exists. If it exists, the tutorial jumps to NextStep and this step completes. Otherwise
 * a guide proxy is created and a long queued sequence walks the player through opening the guide,
 * starting the recommended guide, buying and placing the building in the shop, waiting for
 * construction and claiming the guide reward. Subclasses supply only the step number, localization
 * keys and whether an extra character line appears.
 */
using Injection;
using Pirates.Managers;
using Pirates.Types;
using Records;
using UnityEngine;

namespace Pirates.Tutorial
{
    public abstract class TutorialGuideStep : TutorialAction
    {
        /// <summary>
        /// Count argument passed to both building-detection actions.
        /// </summary>
        private const int kDefaultBuildingsCount = 0;
        [Inject]
        private WindowsRecordMap _windowsRecordMap;
        [Inject]
        private GuideManager _guideManager;

        /// <summary>
        /// Set in OnBuildingNotExists and held until Dispose, which disposes and clears it.
        /// </summary>
        private IGuideProxy _currectProxy;
        /// <summary>
        /// Captured before the actions are queued, so the reward-claim action targets the same
        /// guide the walkthrough started.
        /// </summary>
        private int _guideId;
        private readonly BuildingType _type;
        private readonly int? _resourceId;

        protected abstract int NextStep { get; }
        protected abstract string CharacterLocalizationKey { get; }
        protected abstract string CompleteGuideLocalizationKey { get; }
        protected abstract bool IsNeedSecondCharacter { get; }

        public TutorialGuideStep(BuildingType type, int? resourceId)
        {
            _type = type;
            _resourceId = resourceId;
        }

        public override bool Do()
        {
            AddAction(new ShowLocationAction());

            // The two callbacks pick the branch: an existing building skips the walkthrough, and a
            // missing one builds it.
            AddAction(new TutorialDetectBuildingAlreadyExists(_type, _resourceId, kDefaultBuildingsCount,
                OnBuildingExists, OnBuildingNotExists));

            return true;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_currectProxy != null)
            {
                _currectProxy.Dispose();
                _currectProxy = null;
            }
        }

        private void OnBuildingExists()
        {
            // Jumps straight to NextStep and skips the whole build walkthrough.
            TutorialManager.GoToStep(NextStep);
            Complete(true);
        }

        /// <summary>
        /// When IsNeedSecondCharacter is true, the "tutorial21" panel stays open over the
        /// recommended-guide click and closes after it. Otherwise the character panel closes right
        /// after the guide button click.
        /// </summary>
        private void PointOnRecommendedGuide()
        {
            AddAction(new ShowCharacterInfoAction(_localizationManager.Get(CharacterLocalizationKey)));
            AddAction(new DarknessScreenAction());
            AddAction(new TutorialDetectClickOnTargetAction(UILinkKey.BaseHudTopView_GuideButton, ArrowDirection.Up));

            if (IsNeedSecondCharacter)
            {
                AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial21")));
            }
            else
            {
                AddAction(new TutorialCloseCharacterInfoAction());
            }

            AddAction(new TutorialDetectClickWithoutScroll(UILinkKey.TrainingQuestListWindowView_RecommendedItemBlockView_QuestInfoButton, ArrowDirection.Down));

            if (IsNeedSecondCharacter)
            {
                AddAction(new TutorialCloseCharacterInfoAction());
            }

            AddAction(new TutorialDetectClickWithoutAction(UILinkKey.TrainingQuestInfoWindowView_ButtonStart, ArrowDirection.Up));
            AddAction(new TutorialCloseAllWindowsAction());
        }

        private void PointOnCompletedGuide()
        {
            AddAction(new ShowCharacterInfoAction(_localizationManager.Get(CompleteGuideLocalizationKey)));
            AddAction(new TutorialDetectClickOnTargetAction(UILinkKey.BaseHudTopView_GuideButton, ArrowDirection.Up));
            AddAction(new TutorialCloseCharacterInfoAction());
            AddAction(new TutorialClaimGuideRewardAction(_guideId, UILinkKey.TrainingQuestListWindowView_CompletedBlock, ArrowDirection.Down));
            AddAction(new TutorialCloseAllWindowsAction());
        }

        private void OnBuildingNotExists()
        {
            _currectProxy = _guideManager.CreateReference();
            // An empty proxy means there is no guide to follow, so the step completes without
            // queuing anything.
            if (_currectProxy.IsEmpty)
            {
                Complete(true);
                return;
            }

            _guideId = _currectProxy.Current.id;

            PointOnRecommendedGuide();

            AddAction(new TutorialDetectClickOnTargetAction(UILinkKey.BaseHudBottomView_ShopBuildingsButton, ArrowDirection.Down));
            // shop window
            AddAction(new TutorialDetectClickOnBuildingShopAction(_currectProxy.Current.objectId,
                UILinkKey.BuildingsShopWindowView, ArrowDirection.Up));
            AddAction(new TutorialDetectOnApplyBuildAction(UILinkKey.BuildingUIController_ApplyButton, ArrowDirection.Down));
            AddAction(new ShowCharacterInfoAndDetectOnBuildCompleteAction(_localizationManager.Get("tutorial22")).WaitAndContinue(5f));
            AddAction(new TutorialCloseCharacterInfoAction());
            AddAction(new TutorialWaitForSecondsAction(0.1f));
            // Uses the same type, resource id and count as the first existence check.
            AddAction(new TutorialDetectOnBuildCompleteAction(_type, _resourceId, kDefaultBuildingsCount,
                UILinkKey.ProgressPanelView_FirstProcessActionButton, ArrowDirection.Down));
            PointOnCompletedGuide();
        }
    }
}
