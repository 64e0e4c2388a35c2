/*
 * Tutorial battle step that focuses the camera on the tutorial landing point, marks the screen
 * centre with a circle and an arrow, and completes on the first change of fight items. DoAction
 * does this setup after the base Do has subscribed to battle end. OnTick shows the character text
 * once the one-second focus time has passed. The success and cancel handlers clear the arrow and
 * the detect target. Dispose unsubscribes, resets the circle's raycast flag and releases the
 * pooled circles.
 */
using DG.Tweening;
using Injection;
using JetBrains.Annotations;
using Locations;
using Locations.Battle;
using Locations.Logics;
using Locations.Managers;
using MVC.HUD;
using Pirates.UI.Tutorial;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class DetectAnyTroopsLanded:DetectBattleEnded
    {
        private const float kTakeFocusAnimationDuration = 1f;
        private const float kCircleSize = 300f;

        [Inject]
        [UsedImplicitly]
        private IHUDManager _hudManager;

        [Inject]
        [UsedImplicitly]
        private LocationModel _locationModel;

        private TutorialElementsMediator _mediator;
        private TutorialCircleView _circle;

        private LocationFightLogic _locationFightLogic;
        private float _animationEndtime;
        
        /// <summary>
        /// Arrow direction kept as its integer value for TutorialManager.ArrowRotation.
        /// </summary>
        private readonly int _rotation;

        public DetectAnyTroopsLanded(ArrowDirection rotation)
        {
            _rotation = (int) rotation;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Clears the camera's HUD flag. The IsHudOpen setter does nothing if the location or
            // its camera controller is already gone.
            IsHudOpen = false;

            if(null != _locationFightLogic)
            {
                _locationFightLogic.FightItemsChanged -= OnTroopsLanded;
            }

            // DoAction turned raycasting off on this circle, so it is reset before the pool takes
            // the circle back.
            if(null != _circle)
            {
                _circle.RaycastTarget = true;
            }

            if(null != _mediator)
            {
                _mediator.Hide();
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }

        protected override void SuccessCompleteHandler()
        {
            base.SuccessCompleteHandler();

            TutorialManager.DetectTarget = null;
            TutorialManager.HideArrow();
        }

        protected override void CancelCompleteHandler()
        {
            base.CancelCompleteHandler();

            TutorialManager.DetectTarget = null;
            TutorialManager.HideArrow();
        }

        protected override void DoAction()
        {
            // Turns the location blocker back on after the base Do switched it off.
            TutorialManager.SetBlockerForLocation(true);

            var locationViewManager = _locationModel.Current.Get<LocationViewManager>();
            locationViewManager.LockCamera = true;

            Point landedPoint = TutorialManager.Factory.CreateLandedPoint();
            var gamePoint = _locationModel.Current.CurrentConverter.LogicToGameWorldPoint(landedPoint);

            // The HUD flag stays set during the focus move, and OnTick clears it once the focus
            // time has passed.
            IsHudOpen = true;
            _locationModel.Current.CurrentCameraController.TakeFocusPoint(gamePoint, 90.5f);
            _locationModel.Current.CurrentCameraController.LockCamera();

            _locationFightLogic = _locationModel.Current.Get<LocationFightLogic>();
            _locationFightLogic.FightItemsChanged += OnTroopsLanded;

            _mediator = TutorialManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();
            
            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.AnchoredPosition = Vector2.zero;
            _circle.Size = kCircleSize;
            _circle.RaycastTarget = false;

                        TutorialManager.ArrowRotation = _rotation;
            TutorialManager.PointTarget = _circle;
            TutorialManager.DetectTarget = _circle;

            // Marks when the one-second focus time ends; OnTick compares the current time against
            // it.
            _animationEndtime = Time.time + kTakeFocusAnimationDuration;
        }

        private bool IsHudOpen
        {
            set
            {
                if(null == _locationModel.Current || null == _locationModel.Current.CurrentCameraController)
                {
                    return;
                }

                _locationModel.Current.CurrentCameraController.IsHudOpen = value;
            }
        }

        /// <summary>
        /// This override replaces the base 30 second timeout. The check fires only once, because
        /// moving the end time to int.MaxValue stops later ticks from passing it.
        /// </summary>
        protected override void OnTick()
        {
            if(Time.time > _animationEndtime)
            {
                _animationEndtime = int.MaxValue;
                IsHudOpen = false;
                ShowCharacterInfo(_localizationManager.Get("tutorial5"), null);
            }
        }

        /// <summary>
        /// Shows the text using the character direction and index that the tutorial config gives
        /// for the current step.
        /// </summary>
        private void ShowCharacterInfo(string message, string btnLabel)
        {
            var mediator = TutorialManager.GetTutorialMediator<TutorialCharacterInfoMediator>();

            int currentStep = TutorialManager.StepIndex;

            int direction = TutorialManager.TutorialConfig.CharacterDirectionByStep(currentStep);

            int index = TutorialManager.TutorialConfig.CharacterIndexByStep(currentStep);

            mediator.ShowText(message, btnLabel, direction, index);
        }

        /// <summary>
        /// Any fight item change completes the step, whatever the item is.
        /// </summary>
        private void OnTroopsLanded(FightItemInfo _)
        {
            Complete(true);
        }
    }
}
