/*
 * Tutorial battle step that waits for landings unless the player's own live units already total
 * 4000 or fewer, and meanwhile shows three hand hints one after another. DoAction checks that
 * total and then does the setup: it subscribes OnTroopsLanded to the touch logic's LandingEnd,
 * locks the camera, takes three hands from the elements mediator's pool and starts the looping
 * animation. It also sets interactable and blocksRaycasts to false on the enemy battle HUD view's
 * CanvasGroup. Each landing rechecks the total. Animate, OnShowTweenComplete and
 * OnClickDownTweenComplete form a loop that runs until Dispose kills every tween tagged with this
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Injection;
using JetBrains.Annotations;
using Locations;
using Locations.Battle;
using Locations.Logics;
using Locations.Managers;
using MVC.HUD;
using Pirates.Managers;
using Pirates.UI.Tutorial;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class DetectAllTroopsLanded:DetectBattleEnded
    {
        /// <summary>
        /// Scatter step as a fraction of screen width. The same factor is the X of
        /// kHandsOffsetFactor, which shifts each hand left by that fraction of the width and down
        /// by a tenth of the width.
        /// </summary>
        private const float kHandsScatterFactor = 0.2f;
        private static readonly Vector2 kHandsOffsetFactor = new Vector2(kHandsScatterFactor, 0.1f);

        [Inject]
        [UsedImplicitly]
        private IHUDManager _hudManager;

        [Inject]
        [UsedImplicitly]
        private LocationModel _locationModel;

        [Inject]
        [UsedImplicitly]
        private PlayerInfo _playerInfo;

        private LocationBattleTouchLogic _locationBattleTouchLogic;
        private CanvasGroup _hudEnemyBattleViewCanvasGroup;
        private LocationFightLogic _fightLogic;

        private TutorialElementsMediator _mediator;
        private TutorialSlideArrowView[] _hands;
        private int _handIndex;
        
        /// <summary>
        /// Every step is guarded because Do can complete before DoAction runs, and DoAction can
        /// return at the 4000 check, leaving these fields null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if(null != _locationBattleTouchLogic)
            {
                _locationBattleTouchLogic.LandingEnd -= OnTroopsLanded;
            }

            // Input on the enemy battle HUD view is switched back on before the CanvasGroup
            // component is destroyed.
            if(null != _hudEnemyBattleViewCanvasGroup)
            {
                _hudEnemyBattleViewCanvasGroup.interactable = true;
                _hudEnemyBattleViewCanvasGroup.blocksRaycasts = true;
                Object.Destroy(_hudEnemyBattleViewCanvasGroup);
            }

            // Kills every tween whose id is this instance (see ProcessTween) before _hands is
            // cleared, because the tween getters and setters index into _hands.
            DOTween.Kill(this, false);

            _hands = null;

            // Hides the hint layer and returns all hands to the pool.
            if(null != _mediator)
            {
                _mediator.Hide();
                _mediator.Target.TutorialHandsPool.ReleaseAllInstances();
            }
        }

        protected override void DoAction()
        {
            _fightLogic = _locationModel.Current.Get<LocationFightLogic>();

            RemainingActors actors = _fightLogic.RemainingActors;
            var items = new List<FightItemInfo>();
            items.AddRange(actors.Units.Where(IsValidByState));
            // Sums Remaining over the player's units that still have a positive Count. At 4000 or
            // less the step completes at once and nothing below is set up.
            int maxCount = items.Sum(temp => temp.Remaining);
            if(maxCount <= 4000)
            {
                Complete(true);
                return;
            }

            // From here the step waits, and each LandingEnd repeats the same total check.
            _locationBattleTouchLogic = _locationModel.Current.Get<LocationBattleTouchLogic>();
            _locationBattleTouchLogic.LandingEnd += OnTroopsLanded;

            var locationViewManager = _locationModel.Current.Get<LocationViewManager>();
            locationViewManager.LockCamera = true;

            _mediator = TutorialManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();

            // ReSharper disable once PossibleLossOfFraction
            var kx = kHandsScatterFactor * Screen.width / Screen.height;

            // At 1920x1080, kx is 0.2*1920/1080, so the offsets are (-384, 384), (0, 0) and (384,
            // -384), which puts the hands on a diagonal. CreateHand then subtracts (384, 192),
            // giving (-768, 192), (-384, -192) and (0, -576).
            _hands = new[]
                         {
                             CreateHand(-Screen.width * kHandsScatterFactor, Screen.height * kx),
                             CreateHand(0, 0),
                             CreateHand(Screen.width * kHandsScatterFactor, -Screen.height * kx),
                         };

            // Starting at Length makes the first Animate call wrap the index to 0, so hand 0
            // animates first.
            _handIndex = _hands.Length;
            Animate();
            
            // If the view has no CanvasGroup, one is added. Either way, Dispose restores input and
            // then destroys it.
            var hudEnemyBattleView = UILinkStorageManager.GetComponent(UILinkKey.HUDEnemyBattleView);
            _hudEnemyBattleViewCanvasGroup = hudEnemyBattleView.GetComponent<CanvasGroup>();

            if(null == _hudEnemyBattleViewCanvasGroup)
            {
                _hudEnemyBattleViewCanvasGroup = hudEnemyBattleView.gameObject.AddComponent<CanvasGroup>();
            }

            _hudEnemyBattleViewCanvasGroup.interactable = false;
            _hudEnemyBattleViewCanvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// Takes a pooled hand at alpha 0, so it appears only when the show tween raises its alpha.
        /// It is shifted left by 0.2 and down by 0.1 of the screen width.
        /// </summary>
        private TutorialSlideArrowView CreateHand(float x, float y)
        {
            var target = _mediator.Target.TutorialHandsPool.Get<TutorialSlideArrowView>();
            target.Alpha = 0;
            var ky = kHandsOffsetFactor.y * Screen.width / Screen.height;

            target.AnchoredPosition = new Vector2(x - Screen.width * kHandsOffsetFactor.x, y - Screen.height * ky);
            target.SetActive(true);

            return target;
        }

        /// <summary>
        /// This empty override replaces the base timeout check, so the 30 second limit does not
        /// apply here. Only a battle end or the landing total ends this step.
        /// </summary>
        protected override void OnTick()
        {
        }

        /// <summary>
        /// Runs after each landing: it hides the character text, re-locks the camera and repeats
        /// the 4000 check from DoAction against the current remaining units.
        /// </summary>
        private void OnTroopsLanded()
        {
            TutorialManager.GetTutorialMediator<TutorialCharacterInfoMediator>().Hide();

            var locationViewManager = _locationModel.Current.Get<LocationViewManager>();
            locationViewManager.LockCamera = true;

            RemainingActors actors = _fightLogic.RemainingActors;
            var items = new List<FightItemInfo>();
            items.AddRange(actors.Units.Where(IsValidByState));
            int maxCount = items.Sum(temp => temp.Remaining);
            if(maxCount <= 4000)
            {
                Complete(true);
            }
        }

        /// <summary>
        /// Counts a unit only if it still has a positive Count and belongs to the player. Zero or
        /// negative counts are rejected before the owner is checked.
        /// </summary>
        private bool IsValidByState(FightItemInfo item)
        {
            if(item.Count > 0)
            {
                return item.OwnerId == _playerInfo.UserId;
            }
            
            return false;
        }

        //------------------------
        //
        // Animation.

        private float HandsAlpha { get { return _hands[_handIndex].Alpha; } set { _hands[_handIndex].Alpha = value; } }
        private float TimeAnimationProgress { get; set; }
        /// <summary>
        /// Like HandsAlpha, this reads and writes the hand at _handIndex at call time, so a running
        /// tween always drives whichever hand is current.
        /// </summary>
        private float ClickAnimationProgress { get { return _hands[_handIndex].AnimationProgress; } set { _hands[_handIndex].AnimationProgress = value; } }

        /// <summary>
        /// Advances to the next hand and wraps after the last one (2 becomes 0 for three hands). It
        /// then fades that hand in over 0.5 s after a 0.5 s delay.
        /// </summary>
        private void Animate()
        {
            _handIndex++;
            if(_handIndex > _hands.Length - 1)
            {
                _handIndex = 0;
            }

            var showTween = DOTween.To(() => HandsAlpha, x => HandsAlpha = x, 1, 0.5f).SetDelay(0.5f);
            showTween.OnComplete(OnShowTweenComplete);
            ProcessTween(showTween);

            // Resets the new hand's click progress while it is still fading in.
            ClickAnimationProgress = 0f;
        }

        /// <summary>
        /// Plays two presses on the current hand: progress rises to 1 over 0.3 s, falls back at 0.4
        /// s, rises again at 0.8 s and falls at 1.3 s. A separate 1.5 s tween on
        /// TimeAnimationProgress decides when the fade-out starts.
        /// </summary>
        private void OnShowTweenComplete()
        {
            TimeAnimationProgress = 0f;

            var animationProgressTween = DOTween.To(() => ClickAnimationProgress, x => ClickAnimationProgress = x, 1, 0.3f);
            ProcessTween(animationProgressTween);
            animationProgressTween = DOTween.To(() => ClickAnimationProgress, x => ClickAnimationProgress = x, 0, 0.3f).SetDelay(0.4f);
            ProcessTween(animationProgressTween);
            animationProgressTween = DOTween.To(() => ClickAnimationProgress, x => ClickAnimationProgress = x, 1, 0.3f).SetDelay(0.8f);
            ProcessTween(animationProgressTween);
            animationProgressTween = DOTween.To(() => ClickAnimationProgress, x => ClickAnimationProgress = x, 0, 0.3f).SetDelay(1.3f);
            ProcessTween(animationProgressTween);

            var tween = DOTween.To(() => TimeAnimationProgress, x => TimeAnimationProgress = x, 1, 1.5f);
            tween.OnComplete(OnClickDownTweenComplete);
            ProcessTween(tween);
        }

        /// <summary>
        /// Fades the hand out over 0.5 s, then calls Animate for the next hand, which closes the
        /// loop.
        /// </summary>
        private void OnClickDownTweenComplete()
        {
            var hideTween = DOTween.To(() => HandsAlpha, x => HandsAlpha = x, 0, 0.5f);
            hideTween.OnComplete(Animate);
            ProcessTween(hideTween);
        }

        /// <summary>
        /// Tags each tween with this instance so that Dispose can stop them all with a single
        /// DOTween.Kill call.
        /// </summary>
        private void ProcessTween(Tween tween)
        {
            tween.SetId(this);
        }
    }
}
