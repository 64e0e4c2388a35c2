/*
 * Scripted tutorial steps and actions for a pirate game, each deriving from a tutorial action base
 * that queues child actions with AddAction and finishes through Complete. Step classes such as
 * TutorialStep7, TutorialStep12 and TutorialStep14 build ordered chains from the smaller actions.
 * Those actions move the camera, tint or fade the blocker overlay, point at UI links, or wait on
 * timer ticks and game events. Most actions that wait subscribe to an event or timer tick in Do
 * and remove that handler in Dispose. Shared state lives in static TutorialManager properties and
 * in UILinkStorageManager lookups keyed by UILinkKey.
 */
using System;
using System.Linq;
using DG.Tweening;
using Facebook.Unity;
using JetBrains.Annotations;
using Pirates.Managers;
using Pirates.Tutorial;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.Tutorial
{
    /// <summary>
    /// Moves the current location's camera to a fixed point, waiting first for a location to be
    /// selected and then for its camera controller to start. There are three paths: no location
    /// yet, so it subscribes to SelectLocation; a location whose camera has not started, so it
    /// subscribes to STARTED; or a started camera, so it moves the camera at once.
    /// </summary>
    public sealed class TutorialPointOnBattleAction : TutorialAction
    {
        [Injection.Inject]
        private Locations.LocationModel _locationModel;

        private readonly Vector3 _point;

        public TutorialPointOnBattleAction(Vector3 point)
        {
            _point = point;
        }

        public override bool Do()
        {
            // With no current location there is no camera controller to query yet, so
            // ProcessStartLocation is deferred until a location is selected.
            if (null == _locationModel.Current)
            {
                _locationModel.SelectLocation += LocationModelOnSelectLocation;
            }
            else
            {
                ProcessStartLocation();
            }


            // Returns false in every branch; the action finishes only through Complete(true) in
            // SetCameraPosition, which may run here synchronously or later from an event.
            return false;
        }

        private void LocationModelOnSelectLocation(Locations.Location location)
        {
            ProcessStartLocation();
        }

        /// <summary>
        /// Removes both possible subscriptions whichever path Do took. The STARTED handler can only
        /// be removed while a current location exists to reach its controller.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _locationModel.SelectLocation -= LocationModelOnSelectLocation;

            if (null != _locationModel.Current)
            {
                _locationModel.Current.CurrentCameraController.STARTED -= CurrentCameraControllerOnStarted;
            }
        }

        /// <summary>
        /// Requires _locationModel.Current to be non-null, which both callers ensure. If the camera
        /// is not started, positioning waits for STARTED, because a position set earlier could be
        /// replaced when the camera starts.
        /// </summary>
        private void ProcessStartLocation()
        {
            if (_locationModel.Current.CurrentCameraController.IsStarted)
            {
                SetCameraPosition();
            }
            else
            {
                _locationModel.Current.CurrentCameraController.STARTED += CurrentCameraControllerOnStarted;
            }
        }

        private void CurrentCameraControllerOnStarted()
        {
            SetCameraPosition();
        }

        private void SetCameraPosition()
        {
            _locationModel.Current.CurrentCameraController.CurrentCamera.transform.position = _point;
            Complete(true);
        }
    }

    /// <summary>
    /// Clears the selection on the current location, unlocks its camera, and passes fight info
    /// built by TutorialManager.FightFactory to the net listener under the "fightInfo" key. It
    /// finishes in the same call by returning true.
    /// </summary>
    public sealed class TutorialStartFightAction : TutorialAction
    {
        [Injection.Inject] private global::Net.NetListener _netListener;
        [Injection.Inject] private Locations.LocationModel _locationModel;

        public override bool Do()
        {
            Locations.Managers.LocationSelectManager selectManager = _locationModel.Current.Get<Locations.Managers.LocationSelectManager>();
            selectManager.Unselect(true);
            Locations.Managers.LocationViewManager manager = _locationModel.Current.Get<Locations.Managers.LocationViewManager>();
            manager.LockCamera = false;
            _netListener.Invoke("fightInfo", TutorialManager.FightFactory.CreateFightInfo());
            return true;
        }
    }

    /// <summary>
    /// Runs once the TutorialBlockView link exists. It swaps the scene's StandaloneInputModule for
    /// a TutorialLocationInputModule and queues the whole scripted tutorial battle, from starting
    /// the fight to returning to the map.
    /// </summary>
    public sealed class TutorialStep7 : TutorialWaitForExistKey
    {
        [Injection.Inject]
        private Locations.LocationModel _locationModel;

        private TutorialLocationInputModule _module;
        private UnityEngine.EventSystems.BaseInputModule _previousModule;

        public TutorialStep7()
            : base(UILinkKey.TutorialBlockView)
        {

        }

        /// <summary>
        /// Undoes the input-module swap only if OnLinkExisted ran, which _module being non-null
        /// shows. The old module is re-enabled before the tutorial one is destroyed, and
        /// UpdateModules is called so the event system sees the change. The camera is unlocked
        /// last, and only when a location and its view manager exist.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (null != _module)
            {
                _previousModule.enabled = true;
                GameObject.Destroy(_module);
                _module = null;
                EventSystemWrapper.current.UpdateModules();
            }

            if (null == _locationModel.Current)
            {
                return;
            }
            Locations.Managers.LocationViewManager manager = _locationModel.Current.Get<Locations.Managers.LocationViewManager>();
            if(null == manager)
            {
                return;
            }
            manager.LockCamera = false;
        }

        protected override bool OnLinkExisted()
        {
            // The blocker's RawImage is handed to the new module. The standalone module is then
            // disabled and the module list refreshed, so only the tutorial module processes input.
            _previousModule = EventSystemWrapper.current.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            _module = EventSystemWrapper.current.gameObject.AddComponent<TutorialLocationInputModule>();
            _module.ImgTutorialBlocker = UILinkStorageManager.GetComponent(UILinkKey.TutorialBlockView).GetComponent<RawImage>();

            _previousModule.enabled = false;
            EventSystemWrapper.current.UpdateModules();

            TutorialManager.SetBlockerForLocation(false);

            // The queued actions run in this order: show the map, wait two seconds, start the
            // fight, move the camera to the enemy base, then guide the first troop landing.
            // Numbered TutorialNextStepAction entries are placed between UI actions so the
            // recorded step advances along with the script.
            AddAction(new ShowMapAction());

            AddAction(new TutorialWaitForSecondsAction(2f));

            AddAction(new TutorialStartFightAction());

            AddAction(new TutorialPointOnBattleAction(TutorialDataFactory.kEnemyBaseCameraPoint));

            AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial3")));

            AddAction(new DarknessScreenAction());

            AddAction(new TutorialDetectClickOnBattleItem(UILinkKey.HUDEnemyBattleView_BattleItem, ArrowDirection.Left));

            AddAction(new TutorialNextStepAction(8));

            AddAction(new TutorialNextStepAction(9));

            AddAction(new DetectAnyTroopsLanded(ArrowDirection.Down));

            AddAction(new BrightnessScreenAction());

            AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial6")));

            AddAction(new TutorialNextStepAction(10));

            AddAction(new DetectAllTroopsLanded());

            AddAction(new TutorialZoomOutAction());

            AddAction(new TutorialNextStepAction(11));

            // WaitAndContinue(5f) is applied to this character info box alone; the other boxes in
            // this chain use the plain constructor.
            AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial16")).WaitAndContinue(5f));

            AddAction(new TutorialCloseCharacterInfoAction());

            AddAction(new TutorialLandingRemainingUnitsAction());

            AddAction(new DetectBattleEnded());

            AddAction(new TutorialShowBattleResultsAction(WindowId.TUTORIAL_ATTACK_REPORT, ArrowDirection.Up));

            AddAction(new CloseBattleAction());

            AddAction(new ShowMapAction());

            // The step completes as soon as it has queued its children and does not wait for them.
            Complete(true);
            return true;
        }
    }

    /// <summary>
    /// Extends DetectBattleEnded but replaces its DoAction with a camera zoom-out to a fixed focus
    /// point. The HUD is flagged open on the camera controller and the camera is locked; the action
    /// completes on the first timer tick more than eight seconds later.
    /// </summary>
    public sealed class TutorialZoomOutAction : DetectBattleEnded
    {
        [Injection.Inject] private global::Managers.TimerManager _timer;

        private float _endTime;

        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= TimerOnTick;

            // Clearing IsHudOpen here pairs with setting it in DoAction. The setter does nothing
            // when there is no location or camera controller, so Dispose still finishes after the
            // location has gone.
            IsHudOpen = false;
        }

        protected override void DoAction()
        {
            TutorialManager.SetBlockerForLocation(false);

            _timer.TICK += TimerOnTick;
            _endTime = Time.time + 8f;
            IsHudOpen = true;
            // The focus point keeps the camera's current height: only x and z come from the
            // constant, and its own y goes as the second argument. For example, with a constant of
            // (10, 30, 5) and the camera at y = 50, the focus point is (10, 50, 5) and the second
            // argument is 30.
            Vector3 p = TutorialFightDataFactory.kTakeFocusBattleHeightPosition;
            p.y = LocationModel.Current.CurrentCameraController.CurrentCamera.transform.position.y;
            LocationModel.Current.CurrentCameraController.TakeFocusPoint(p,TutorialFightDataFactory.kTakeFocusBattleHeightPosition.y);
            LocationModel.Current.CurrentCameraController.LockCamera();
        }

        private void TimerOnTick()
        {
            // The comparison is strict, so completion happens on the first tick after the eight
            // seconds have passed, not on a tick exactly at _endTime.
            if (Time.time > _endTime)
            {
                Complete(true);
            }
        }

        private bool IsHudOpen
        {
            set
            {
                if (null == LocationModel.Current || null == LocationModel.Current.CurrentCameraController)
                {
                    return;
                }

                LocationModel.Current.CurrentCameraController.IsHudOpen = value;
            }
        }
    }

    /// <summary>
    /// Fades the blocker view's colour toward half-transparent black over 0.1 seconds, then marks
    /// the view uncoloured and completes. It is the counterpart of the red tint set by
    /// TutorialSetRedScreenAction.
    /// </summary>
    public sealed class DarknessFromRedScreenAction : TutorialTweenAction
    {
        public static readonly Color kDarknessColor = new Color(0f, 0f, 0f, 0.5f);

        private const float kDuration = 0.1f;

        private TutorialBlockView _blocker;
        private float _value;

        /// <summary>
        /// Each set lerps from the blocker's current colour rather than from a stored start colour,
        /// so the steps compound. Even so, a value of 1 always lands exactly on kDarknessColor,
        /// which the tween's end value guarantees.
        /// </summary>
        private float Value
        {
            set
            {
                _value = value;
                _blocker.Color = Color.Lerp(_blocker.Color, kDarknessColor, value);
            }
            get
            {
                return _value;
            }
        }

        public override bool Do()
        {
            // Stops every running DOTween tween before starting this one. That includes the
            // endless yoyo tween that RednessScreenAction starts without keeping a reference to
            // it.
            DOTween.KillAll();

            _blocker = UILinkStorageManager.GetComponent<TutorialBlockView>(UILinkKey.TutorialBlockView);

            Animate();
            return false;
        }

        #region tween

        private void Animate()
        {
            // Tweens the private Value from its current value, 0 on first use, to 1. OnComplete
            // sets the final uncoloured state and completes the action.
            ProcessTween(DOTween.To(() => Value, x => Value = x, 1f, kDuration).OnComplete(OnAnimationCompleted));
        }

        private void OnAnimationCompleted()
        {
            UILinkStorageManager.GetComponent<TutorialBlockView>(UILinkKey.TutorialBlockView).SetColored(false);
            Complete(true);
        }

        #endregion
    }

    /// <summary>
    /// Requests the user's marches from the server, navigates the map to either the enemy's or the
    /// user's tutorial coordinates, and completes on the first timer tick at least three seconds
    /// after Do.
    /// </summary>
    public sealed class DetectMarchEndedAction : TutorialAction
    {
        [Injection.Inject] private global::Managers.ITimer _timer;
        [Injection.Inject] private Map.MapManager _mapManager;
        [Injection.Inject] private Map.MapServerRequest _mapServerRequest;

        private float _endTime;
        private readonly bool _isMoveOnEnemy;

        public DetectMarchEndedAction(bool isMoveOnEnemy)
        {
            _isMoveOnEnemy = isMoveOnEnemy;
        }


        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= OnTick;
        }

        public override bool Do()
        {
            _endTime = Time.time + 3f;
            _timer.TICK += OnTick;
            _mapServerRequest.mapGetMarches(_mapManager.UserServerId);

            // The constructor flag picks the target: true navigates to the enemy coordinates and
            // false to the user's own coordinates, both from TutorialManager.Factory.
            Point point = _isMoveOnEnemy
                ? TutorialManager.Factory.EnemyCoords
                : TutorialManager.Factory.UserCoords;

            _mapManager.NavigateTo(point, 3f);
            return false;
        }

        private void OnTick()
        {
            // Uses >= rather than the strict comparison in TutorialZoomOutAction, so a tick
            // falling exactly at _endTime completes the action.
            if (Time.time >= _endTime)
            {
                Complete(true);
            }
        }
    }

    /// <summary>
    /// Starts an endless pulse of TutorialManager.BlockerAlpha between 0 and 0.4 and completes in
    /// the same call, leaving the pulse running after the action ends.
    /// </summary>
    public sealed class RednessScreenAction : TutorialTweenAction
    {
        public const float kAlphaValue = 0.4f;

        private const float kDuration = 1f;

        private float Value
        {
            set
            {
                TutorialManager.BlockerAlpha = value;
            }
            get
            {
                return TutorialManager.BlockerAlpha;
            }
        }

        public override bool Do()
        {
            // Resetting to 0 first makes each pulse start from fully transparent, whatever alpha
            // was left by earlier actions.
            Value = 0f;

            Animate();
            return true;
        }

        #region tween

        private void Animate()
        {
            // SetLoops(-1, Yoyo) repeats forever, going 0 to 0.4 in one second and back again. No
            // reference is kept, so this tween ends only through something like DOTween.KillAll in
            // DarknessFromRedScreenAction.
            DOTween.To(() => Value, x => Value = x, kAlphaValue, kDuration).SetLoops(-1, LoopType.Yoyo);
        }

        #endregion
    }

    /// <summary>
    /// Points at a target like its base class, but disables the HUD's ObjectsButton while the
    /// pointer is shown and re-enables it on Dispose, so only the pointed target can be used.
    /// </summary>
    public sealed class TutorialDetectClickOnBaseHudHomeAction : TutorialDetectClickOnTargetAction
    {
        public TutorialDetectClickOnBaseHudHomeAction(UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {

        }

        public override void Dispose()
        {
            base.Dispose();

            BaseHudBottomView view = UILinkStorageManager.GetComponent<BaseHudBottomView>(UILinkKey.BaseHudBottomView);

            // The HUD view may no longer be registered at dispose time, so the button is restored
            // only when the lookup returns a view.
            if (null != view)
            {
                view.ObjectsButton.enabled = true;
            }
        }

        protected override void OnLinkAdded(Component component)
        {
            base.OnLinkAdded(component);

            BaseHudBottomView view = UILinkStorageManager.GetComponent<BaseHudBottomView>(UILinkKey.BaseHudBottomView);
            view.ObjectsButton.enabled = false;
        }
    }

    /// <summary>
    /// Sets the blocker view's colour to a red whose alpha is 0 and marks it coloured. Only the hue
    /// is set here; the visible strength depends on alpha changes made later.
    /// </summary>
    public sealed class TutorialSetRedScreenAction : TutorialAction
    {
        private static readonly Color kRedColor = new Color(0.8156863f, 0.18431373f, 0.18431373f, 0f);

        public override bool Do()
        {
            UILinkStorageManager.GetComponent<TutorialBlockView>(UILinkKey.TutorialBlockView).Color = kRedColor;
            UILinkStorageManager.GetComponent<TutorialBlockView>(UILinkKey.TutorialBlockView).SetColored(true);
            return true;
        }
    }

    /// <summary>
    /// Waits for the bottom HUD link, then activates that view, switches it to its Map state and
    /// completes.
    /// </summary>
    public sealed class TutorialShowHudAction : TutorialWaitForExistKey
    {
        public TutorialShowHudAction()
            : base(UILinkKey.BaseHudBottomView)
        {

        }

        protected override bool OnLinkExisted()
        {
            BaseHudBottomView view = UILinkStorageManager.GetComponent<BaseHudBottomView>(Key);
            view.gameObject.SetActive(true);
            view.SetState(BaseHudBottomView.States.Map);
            Complete(true);
            return true;
        }
    }

    /// <summary>
    /// Returns to the map, points at the island twice, and then guides the player to the HUD base
    /// button. Dispose puts the blocker back to the dark, uncoloured state that
    /// DarknessFromRedScreenAction leaves, clearing any red tint from earlier steps.
    /// </summary>
    public sealed class TutorialStep12 : TutorialAction
    {
        public override void Dispose()
        {
            base.Dispose();

            TutorialBlockView view = UILinkStorageManager.GetComponent<TutorialBlockView>(UILinkKey.TutorialBlockView);

            if (null != view)
            {
                view.Color = DarknessFromRedScreenAction.kDarknessColor;
                view.SetColored(false);
            }
        }

        public override bool Do()
        {
            AddAction(new ShowMapAction());
            AddAction(new TutorialWaitForSecondsAction(1f));
            AddAction(new TutorialPointOnIslandAction(1f, false));
            AddAction(new BrightnessScreenAction());
            AddAction(new TutorialNextStepAction(13));
            AddAction(new TutorialPointOnIslandAction(1f, false));
            AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial28")).WaitAndContinue(5f));
            AddAction(new TutorialShowHudAction());
            AddAction(new TutorialDetectClickOnBaseHudHomeAction(UILinkKey.BaseHudBottomView_BaseButton, ArrowDirection.Down));
            AddAction(new TutorialCloseCharacterInfoAction());
            return true;
        }
    }

    /// <summary>
    /// Shows a character info box like its base class, but also completes when the user location's
    /// upgrade logic raises FINISH. It can optionally override whether the box waits for a click.
    /// </summary>
    public sealed class ShowCharacterInfoAndDetectOnBuildCompleteAction : ShowCharacterInfoAction
    {
        [Injection.Inject] private Locations.LocationModel _locationModel;

        private Locations.Logics.LocationUpgradeLogic _locationUpgradeLogic;
        private bool? _isNeedWaitForClick;

        public ShowCharacterInfoAndDetectOnBuildCompleteAction(string description, string btnLabel = null, bool? isNeedWaitForClick = null)
            : base(description, btnLabel)
        {
            _isNeedWaitForClick = isNeedWaitForClick;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (null != _locationUpgradeLogic)
            {
                _locationUpgradeLogic.FINISH -= BuildingUpgradeFinish;
            }
        }

        public override bool Do()
        {
            // base.Do runs first so the info box is set up before the FINISH subscription and
            // before _isWaitForClick is overridden.
            bool result = base.Do();

            _locationUpgradeLogic = _locationModel.User.Logics.Get<Locations.Logics.LocationUpgradeLogic>();
            _locationUpgradeLogic.FINISH += BuildingUpgradeFinish;

            // A null constructor argument keeps whatever _isWaitForClick value the base set; only
            // an explicit true or false replaces it.
            if (_isNeedWaitForClick != null)
                _isWaitForClick = _isNeedWaitForClick.Value;

            return result;
        }

        /// <summary>
        /// Any FINISH event completes the action; the integer argument is ignored, so the finish of
        /// any building's upgrade counts.
        /// </summary>
        private void BuildingUpgradeFinish(int obj)
        {
            Complete(true);
        }
    }

    /// <summary>
    /// Counts the user's buildings of one type, optionally narrowed by subtype or resource id. It
    /// invokes the success callback when the count exceeds _minCount and the fault callback
    /// otherwise, then completes at once.
    /// </summary>
    public sealed class TutorialDetectBuildingAlreadyExists : TutorialAction
    {
        [Injection.Inject] private Locations.LocationModel _locationModel;

        private readonly Action _successAction;
        private readonly Action _faultAction;
        private readonly BuildingType _type;

        private readonly Locations.Battle.TDefBuildingType? _subType;
        private readonly int? _resourceId;
        private readonly int _minCount;

        public TutorialDetectBuildingAlreadyExists(BuildingType type, int minCount, Action successAction, Action faultAction)
        {
            _successAction = successAction;
            _faultAction = faultAction;
            _minCount = minCount;
            _type = type;
        }

        public TutorialDetectBuildingAlreadyExists(BuildingType type, Locations.Battle.TDefBuildingType subType, int minCount, Action successAction, Action faultAction)
            : this(type, minCount, successAction, faultAction)
        {
            _subType = subType;
        }

        public TutorialDetectBuildingAlreadyExists(BuildingType type, int? resourceId, int minCount, Action successAction, Action faultAction)
            : this(type, minCount, successAction, faultAction)
        {
            _resourceId = resourceId;
        }

        public override bool Do()
        {
            Locations.Managers.LocationBuildingManager manager = _locationModel.User.Managers.Get<Locations.Managers.LocationBuildingManager>();
            var objs = manager.GetByType(_type);

            int count = GetCount(objs);

            // The test is strictly greater than. With a minimum count of 0, one matching building
            // calls the success callback, and none calls the fault callback.
            if (count > _minCount)
            {
                _successAction.SafeInvoke();
            }
            else
            {
                _faultAction.SafeInvoke();
            }

            return true;
        }

        /// <summary>
        /// The resource id filter wins over the subtype filter, and with neither set every building
        /// of the type counts. A null resourceId passed to the third constructor leaves _subType
        /// unset too, so all buildings of the type are counted.
        /// </summary>
        private int GetCount(System.Collections.Generic.List<Locations.LocationBuilding> buildings)
        {
            if (_resourceId != null)
            {
                return buildings.Count(temp => temp.BuildingInfo.resourceId == _resourceId);
            }
            if (_subType != null)
            {
                return buildings.Count(temp => temp.BuildingInfo.defBuildingType == (int)_subType.Value);
            }

            return buildings.Count;
        }
    }

    /// <summary>
    /// Draws a 64-unit tutorial circle over a world-space location button and keeps it aligned
    /// every timer tick. A click on the circle is forwarded to that button as a click.
    /// </summary>
    public sealed class TutorialDetectOnApplyBuildAction : TutorialDetectClickOnTargetAction
    {
        private const float kApplyButtonSize = 64f;
        [Injection.Inject] private global::Managers.ITimer _timer;

        private TutorialElementsMediator _mediator;
        private TutorialCircleView _circle;
        private Canvas _canvas;

        public TutorialDetectOnApplyBuildAction(UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {

        }

        public override void Dispose()
        {
            base.Dispose();

            _timer.TICK -= TimerOnTick;

            if (null != _circle)
            {
                _circle.BTN_CLICKED -= OnBtnActionClicked;
            }

            // Hides the elements mediator and returns all of its circles to the pool, not just
            // this action's circle.
            if (_mediator != null)
            {
                _mediator.Hide();
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }
        /// <summary>
        /// Does not call base.OnLinkAdded; it builds its own pointer instead. _canvas must be set
        /// before the direct TimerOnTick call, which positions the circle at once instead of
        /// waiting for the first tick.
        /// </summary>
        protected override void OnLinkAdded(Component component)
        {
            _mediator = TutorialManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();
            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.Size = kApplyButtonSize;
            _circle.BTN_CLICKED += OnBtnActionClicked;
            _canvas = _circle.GetComponentInParent<Canvas>();

            _timer.TICK += TimerOnTick;

            TimerOnTick();
            // The arrow points at the circle rather than the linked component, and DetectTarget is
            // cleared so clicks are detected only through the circle's BTN_CLICKED.
            TutorialManager.ArrowRotation = _rotation;
            TutorialManager.PointTarget = _circle;
            TutorialManager.DetectTarget = null;
        }

        protected override void OnBtnActionClicked()
        {
            base.OnBtnActionClicked();

            // Forwards the click to the real LocationButton behind the circle, so the build is
            // applied just as if the player had pressed it.
            UILinkStorageManager.GetComponent<LocationButton>(_key).FireButtonClicked();
        }

        /// <summary>
        /// Converts the linked button's world position to canvas coordinates using Camera.main, so
        /// the circle follows the button as the camera moves.
        /// </summary>
        private void TimerOnTick()
        {
            var comp = UILinkStorageManager.GetComponent(_key);
            var point = _canvas.WorldToCanvas(comp.transform.position, Camera.main);
            _circle.AnchoredPosition = point;
        }
    }

    /// <summary>
    /// Points at a target, usually a progress panel button, and treats a matching building whose
    /// upgrade has finished as the click. The action moves on at once if enough such buildings
    /// already exist, or when the user's upgrade logic raises FINISH.
    /// </summary>
    public sealed class TutorialDetectOnBuildCompleteAction : TutorialDetectClickOnTargetAction
    {
        [Injection.Inject] private Locations.LocationModel _locationModel;

        private Locations.Logics.LocationUpgradeLogic _locationUpgradeLogic;
        private UnityEngine.UI.Button _chatPlaceholderButton;

        private readonly BuildingType _type;

        private readonly Locations.Battle.TDefBuildingType? _subType;
        private readonly int? _resourceId;
        private readonly int _minCount;

        public TutorialDetectOnBuildCompleteAction(BuildingType type, int minCount, UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {
            _minCount = minCount;
            _type = type;
        }

        public TutorialDetectOnBuildCompleteAction(BuildingType type, Locations.Battle.TDefBuildingType subType, int minCount, UILinkKey key, ArrowDirection rotation)
            : this(type, minCount, key, rotation)
        {
            _subType = subType;
        }

        public TutorialDetectOnBuildCompleteAction(BuildingType type, int? resourceId, int minCount, UILinkKey key, ArrowDirection rotation)
            : this(type, minCount, key, rotation)
        {
            _resourceId = resourceId;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (null != _locationUpgradeLogic)
            {
                _locationUpgradeLogic.FINISH -= BuildingUpgradeFinish;
            }

            if (null != _chatPlaceholderButton)
            {
                _chatPlaceholderButton.interactable = true;
            }
        }

        public override bool Do()
        {
            bool result = base.Do();

            _locationUpgradeLogic = _locationModel.User.Logics.Get<Locations.Logics.LocationUpgradeLogic>();
            _locationUpgradeLogic.FINISH += BuildingUpgradeFinish;

            // Checked right after subscribing, so a building finished before this action started
            // does not leave the tutorial waiting for a FINISH that will not come.
            if (BuildingAlreadyExists())
            {
                OnBtnActionClicked();
            }

            return result;
        }

        private bool BuildingAlreadyExists()
        {
            Locations.Managers.LocationBuildingManager manager = _locationModel.User.Managers.Get<Locations.Managers.LocationBuildingManager>();
            var objs = manager.GetByType(_type);

            int count = GetCount(objs);

            return count > _minCount;
        }

        /// <summary>
        /// Disables the chat placeholder button while the pointer is shown; Dispose makes it
        /// interactable again only if it was captured here.
        /// </summary>
        protected override void OnLinkAdded(Component component)
        {
            base.OnLinkAdded(component);

            BaseHudBottomView view = UILinkStorageManager.GetComponent<BaseHudBottomView>(UILinkKey.BaseHudBottomView);

            if (null != view && null != view.ChatPlaceholderButton)
            {
                _chatPlaceholderButton = view.ChatPlaceholderButton;
                _chatPlaceholderButton.interactable = false;
            }
        }

        /// <summary>
        /// Any upgrade finish advances the action without rechecking the building count; the
        /// integer argument is unused.
        /// </summary>
        private void BuildingUpgradeFinish(int obj)
        {
            OnBtnActionClicked();
        }
        
        /// <summary>
        /// Unlike TutorialDetectBuildingAlreadyExists, buildings still upgrading are excluded. With
        /// kDefaultCannonsCount of 0, one finished cannon gives a count of 1 and passes, while a
        /// cannon still under construction gives 0.
        /// </summary>
        private int GetCount(System.Collections.Generic.List<Locations.LocationBuilding> buildings)
        {
            if (_resourceId != null)
            {
                return buildings.Count(temp => temp.BuildingInfo.resourceId == _resourceId && !temp.IsUpgrading);
            }

            if (_subType != null)
            {
                return buildings.Count(temp => temp.BuildingInfo.defBuildingType == (int)_subType.Value && !temp.IsUpgrading);
            }

            return buildings.Count(temp => !temp.IsUpgrading);
        }
    }

    /// <summary>
    /// Do only queues step numbers 15 to 18 and completes. The two callback methods below either
    /// jump straight to step 18 or queue the full cannon-building walkthrough through the shop.
    /// </summary>
    public sealed class TutorialStep14 : TutorialAction
    {
        public const int kDefaultCannonsCount = 0;

        public override bool Do()
        {
            AddAction(new TutorialNextStepAction(15));
            AddAction(new TutorialNextStepAction(16));
            AddAction(new TutorialNextStepAction(17));
            AddAction(new TutorialNextStepAction(18));
            Complete(true);
            return true;
        }

        [UsedImplicitly]
        private void OnCannonExists()
        {
            TutorialManager.GoToStep(18);

            Complete(true);
        }

        [UsedImplicitly]
        private void OnCannonNotExists()
        {
            // Guides the player through the shop button, the defence tab, the cannon build button
            // and the apply button, then waits for the cannon to finish building. Step numbers 15
            // to 18 advance between these UI actions.
            AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial8")));
            AddAction(new DarknessScreenAction());
            AddAction(new TutorialDetectClickOnTargetAction(UILinkKey.BaseHudBottomView_ShopBuildingsButton,ArrowDirection.Down));
            AddAction(new TutorialCloseCharacterInfoAction());
            AddAction(new TutorialNextStepAction(15));
            AddAction(new TutorialDetectClickOnTargetAction(UILinkKey.BuildingsShopWindowView_DefenseButton, ArrowDirection.Down));
            AddAction(new TutorialNextStepAction(16));
            AddAction(new TutorialDetectClickWithoutScroll(UILinkKey.BuildingShopItemView_Defence_Cannon_BuildButton, ArrowDirection.Up, false));
            AddAction(new TutorialNextStepAction(17));
            AddAction(new TutorialDetectOnApplyBuildAction(UILinkKey.BuildingUIController_Defence_Cannon_ApplyButton, ArrowDirection.Down));
            AddAction(new TutorialNextStepAction(18));
            AddAction(new ShowCharacterInfoAndDetectOnBuildCompleteAction(_localizationManager.Get("tutorial9"), null).WaitAndContinue(5f));
            AddAction(new TutorialCloseCharacterInfoAction());
            AddAction(new TutorialWaitForSecondsAction(0.1f));
            AddAction(new TutorialDetectOnBuildCompleteAction(BuildingType.Defence,
                Locations.Battle.TDefBuildingType.fbtCannon, kDefaultCannonsCount, UILinkKey.ProgressPanelView_FirstProcessActionButton, ArrowDirection.Down));
        }
    }

    /// <summary>
    /// Treats the end of unit training as the click on its target. It subscribes to FINISH_TRAIN on
    /// the current location's training logic, unlike the build actions, which use the user
    /// location.
    /// </summary>
    public sealed class DetectOnUpgradeTroopsCompleteAction : TutorialDetectClickOnTargetAction
    {
        [Injection.Inject] private Locations.LocationModel _locationModel;

        private Locations.Logics.Train.LocationUnitTrainLogic _locationUnitTrainLogic;

        public DetectOnUpgradeTroopsCompleteAction(UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            if (null != _locationUnitTrainLogic)
            {
                _locationUnitTrainLogic.FINISH_TRAIN -= LocationUnitTrainLogicOnFinishTrain; 

            }
        }

        public override bool Do()
        {
            // The subscription is made before base.Do, so a training finish raised while the base
            // sets up the pointer is still caught.
            _locationUnitTrainLogic = _locationModel.Current.Logics.Get<Locations.Logics.Train.LocationUnitTrainLogic>();
            _locationUnitTrainLogic.FINISH_TRAIN += LocationUnitTrainLogicOnFinishTrain;
            return base.Do();
        }

        private void LocationUnitTrainLogicOnFinishTrain()
        {
            OnBtnActionClicked();
        }
    }
}
