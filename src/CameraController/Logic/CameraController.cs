/*
 * Drives a Unity camera over a location: it turns touch, pinch and scroll-wheel input into pans
 * and zooms, and moves the camera to chosen focus points. Start places the camera at the
 * location's default transform, builds the zoom and move helpers, subscribes to input, rotation
 * and target events, then fires STARTED. Each touch frame runs MarkersHandler first, which samples
 * world points under the fingers, then MovingHandler and PinchHandler, which read those points.
 * LateUpdate releases input state when the wheel and touches are idle, steps any height ease that
 * TakeFocus started, and checks for screen orientation flips. Two lock flags, the free-fly swipe
 * lock and _isCameraCanMove gate which input may move the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Utilities;
using CameraController.Data;
using CameraController.View;
using Locations;
using Locations.Managers;
using MVC;
using Pirates.Types;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Logger = Common.Utilities.Logger;

namespace CameraController.Logic
{
    /// <summary>
    /// Unity adds the swipe, rotator and mover components when this one is attached, so the
    /// serialized references below can point at components on the same object.
    /// </summary>
    [RequireComponent(typeof(FreeFlySwipe))]
    [RequireComponent(typeof(Rotator))]
    [RequireComponent(typeof(CameraMove))]
    public class CameraController : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Source of touch and scroll events and of the raycasts that map screen points onto the
        /// location collider; most public entry points return early without it.
        /// </summary>
        [SerializeField] public GlobalInputController inputManager;

        [SerializeField] public Location currentLocation;
        [SerializeField] private Camera camera;
        [SerializeField] private float blurSize = 3;
        [Range(50, 200)] [SerializeField] private float rotationSpeed = 1f;

        /// <summary>
        /// Speed passed to CameraMove.MoveToPoint when LateUpdate consumes a pending targetPoint.
        /// </summary>
        [Range(1, 20)] [SerializeField] private float movingSpeed = 1f;

        [SerializeField] private FreeFlySwipe freeFlySwipe;

        [SerializeField] private Rotator rotator;

        [SerializeField] private CameraMove cameraMove;

        /// <summary>
        /// Queried by TakeFocusOnStart for landscape buildings; without it the start focus is
        /// skipped.
        /// </summary>
        [SerializeField] private LocationBuildingManager _locationBuildingManager;

        /// <summary>
        /// Easing curve sampled by TakeHeightHandler with the 0..1 progress of a height change; its
        /// output scales the per-frame step.
        /// </summary>
        [SerializeField] private AnimationCurve _zoomInCurve;
        [Tooltip("Special array of cameras to disable")]
        [SerializeField] private Camera[] _screenShotCamerasToDisable;

        [SerializeField] private GameObject _markerPrefab;

        /// <summary>
        /// Created in Init from the camera, input manager and location. Scroll and pinch both go
        /// through the same zoom interface, with different implementations.
        /// </summary>
        private ICamZoomig scrollWheelZoom;
        private ICamZoomig touchPinch;
        private ICamMoving moveCamera;

        /// <summary>
        /// lockCamera is set by LockCamera and cleared by UnLockCamera. lockCameraLocal is cleared
        /// by the rotation-end and target callbacks. Input only moves the camera when both are
        /// false.
        /// </summary>
        private bool lockCamera;
        private bool lockCameraLocal;
        private Vector3 locationCenter;

        /// <summary>
        /// Used twice: as the seconds a second finger is ignored after a touch ends, and in
        /// TakeFocusOnStart as the extra fraction of height the camera starts above its focus
        /// height.
        /// </summary>
        private const float _onTouchChangeDelayTime = 0.2f;

        private float startDelay = 0.25f;
        private float threshold = 0.35f;
        private bool isUpDirection;

        /// <summary>
        /// True between a Began touch and the next idle frame; HandleOnMousePressed drags only
        /// while it is set.
        /// </summary>
        private bool isDownPress;
        private float timer;
        /// <summary>
        /// One-shot target; LateUpdate hands it to CameraMove and then clears it.
        /// </summary>
        private Vector3? targetPoint;
        /// <summary>
        /// When set, coloured spheres are created at the sampled touch points and destroyed with
        /// their pool.
        /// </summary>
        private bool createMarkers;
        private GameObject touchPointFirst;
        private GameObject touchPointCenter;
        private GameObject touchPointSecond;
        /// <summary>
        /// World points under the first finger, the second finger and their screen midpoint. They
        /// stay fixed for a whole gesture because MarkersHandler fills them only while they are
        /// null; DestroyMarkers clears them.
        /// </summary>
        private Vector3? touchPointPositionFirst;
        private Vector3? touchPointPositionSecond;
        private Vector3? touchPointPositionCenter;
        /// <summary>
        /// Parent object for marker spheres, created lazily by CreateMarker.
        /// </summary>
        private GameObject pool;
        /// <summary>
        /// Spacing in world units between the two stored touch points, recorded when the second
        /// point is sampled; pinch deltas are measured against it.
        /// </summary>
        private float? touchMagnitude;
        private Vector3 previousPosition;

        /// <summary>
        /// Holds STARTED subscribers; Start invokes it once after Init has wired everything.
        /// </summary>
        private readonly OneListener _onStartedListener = new OneListener();

        public event Action STARTED
        {
            add { _onStartedListener.Add(value); }
            remove { _onStartedListener.Remove(value); }
        }

        /// <summary>
        /// State of a height ease: TakeFocus fills the start, end and total distance, and
        /// LateUpdate calls TakeHeightHandler each frame while _takeHeight is true.
        /// </summary>
        private bool _takeHeight = false;
        private Vector3 _buildingPos;
        private float _startHeight;
        private float _endHeight;
        private float _totalDistance;
        private bool _isHudOpen;

        private const float _onLoadDelay = 0.1f;
        private const float _onImmediatlyLoadDelay = 0.1f;

        /// <summary>
        /// Time.time until which two-finger frames are rejected; HandleOnMouseUp sets it 0.2 s past
        /// the moment a touch ends.
        /// </summary>
        private float _onTouchChangeTimer;

        /// <summary>
        /// Both maps are keyed by a free-sector count from 2 to 9 and filled lazily by their Init
        /// methods.
        /// </summary>
        private Dictionary<int, Vector3> _freeSectorsToPosition;
        private Dictionary<int, float> _freeSectorsToCameraHeight;

        private InputSystem.Touch _currentTouch;
        private RaycastHit? _pressPosition;
        private float _timeSetTouch;
        /// <summary>
        /// Minimum world distance a drag frame must move the camera before it counts as a position
        /// change.
        /// </summary>
        private float _moveThreshold = 0.5f;

        public bool TakeHeight
        {
            get { return _takeHeight; }
            set { _takeHeight = value; }
        }

        private LocationState _previousState;
        private bool _isChangedPosition;

        /// <summary>
        /// Reading this property has side effects. The changed flag survives only while the
        /// previous state is ENEMY_BATTLE_SCOUT. The getter returns false only when the state is
        /// still that scout state and the camera was moved by the player since. In every other case
        /// it records the current state as previous and returns true.
        /// </summary>
        private bool WillChangePosition
        {
            get
            {
                _isChangedPosition &= _previousState == GameState.ENEMY_BATTLE_SCOUT;

                if (_gameStateManager.Current == _previousState &&
                    _gameStateManager.Current == GameState.ENEMY_BATTLE_SCOUT && _isChangedPosition)
                {
                    return false;
                }

                _previousState = _gameStateManager.Current;

                return true;
            }
        }

        public bool IsStarted { get; private set; }

        public bool IsHudOpen
        {
            get { return _isHudOpen; }
            set { _isHudOpen = value; }
        }

        /// <summary>
        /// Reads true if either lock is set. Setting it calls LockCamera or UnLockCamera, which
        /// touch only lockCamera, so setting false leaves lockCameraLocal as it is.
        /// </summary>
        public bool LockCameraProperties
        {
            get { return lockCamera || lockCameraLocal; }
            set
            {
                if (value)
                {
                    LockCamera();
                }
                else
                {
                    UnLockCamera();
                }
            }
        }

        public Camera CurrentCamera
        {
            get { return camera; }
        }

        /// <summary>
        /// Computed by CalculateMaxHeight and cached after the first successful probe.
        /// </summary>
        public float MaxCameraHeight
        {
            get { return CalculateMaxHeight(); }
        }

        public float RelativeCameraHeight
        {
            get
            {
                // Maps height onto 0..1 between 40 and the max height; for example with a max of
                // 340, y = 190 gives 150 / 300 = 0.5. Heights outside that band are clamped.
                var relativeHeight = (transform.position.y - 40f) / (MaxCameraHeight - 40f);
                return Mathf.Clamp01(relativeHeight);
            }
        }

        #endregion

        #region Unity events

        private void Start()
        {
            IsStarted = false;

            // Placing the camera before Init means the zoom and move helpers are built against the
            // default pose.
            SetDefaultCamConditions();
            Init();

            IsStarted = true;

            // Subscribers run only after IsStarted is true and the input subscriptions exist.
            _onStartedListener.SafeInvoke();

            if (currentLocation)
            {
                _locationModel = currentLocation.LocationModel;
            }

            _gameStateManager = currentLocation.StateManager;

            // Decides whether the start-of-battle focus runs now or waits for the first state
            // change.
            OnEnableCameraStart();
        }

        private void LateUpdate()
        {
            // Runs before the height ease so that idle input releases the swipe lock first;
            // TakeHeightHandler then re-locks it while an ease is in progress.
            KeyUpHandler();

            if (TakeHeight && gameObject.activeSelf)
            {
                TakeHeightHandler(_endHeight);
            }

            if (gameObject.activeInHierarchy && targetPoint != null)
            {
                cameraMove.MoveToPoint(targetPoint.Value, movingSpeed);

                targetPoint = null;
            }

            // With no fingers down, stored touch points are dropped so the next gesture samples
            // fresh ones.
            if (inputManager != null && inputManager.CurrentTouchCount == 0)
            {
                DestroyMarkers();
            }

            ScreenOrientationHandler();
        }

        private void OnDisable()
        {
            previousPosition = transform.position;
        }

        /// <summary>
        /// Unsubscribes every handler that Init and OnEnableCameraStart attach, so destroyed
        /// controllers receive no further callbacks.
        /// </summary>
        private void OnDestroy()
        {
            if (rotator)
            {
                rotator.OnEndRotation -= HandleEndRotation;
            }

            if (inputManager != null)
            {
                inputManager.OnScrollWheel -= HandleOnScrollWheel;
                inputManager.OnTouch -= HandleOnTouch;
            }

            if (cameraMove != null)
            {
                cameraMove.OnTarget -= HandleOnTarget;
            }

            if (_gameStateManager != null)
            {
                _gameStateManager.CHANGE -= GameStateManagerCHANGE;
            }
        }

        #endregion

        #region CameraController methods

        #region Publics

        /// <summary>
        /// Moves the camera so that point lands where the view centre would be at endHeight. The
        /// camera is briefly set to endHeight so CenterFieldOfView is read at that height, then put
        /// back. The target is the current position plus the offset from that centre to point, with
        /// y forced to endHeight. A coroutine then glides there.
        /// </summary>
        public void TakeFocusPoint(Vector3 point, float endHeight)
        {
            if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (!inputManager || !camera)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "input manager or camera is null");
                return;
            }

            // Kept locked through the glide; MoveToPoint manages the lock from here on.
            freeFlySwipe.IsLocked = true;

            var cameraTransform = camera.transform.position;

            Vector3 endCameraPos = camera.transform.position;
            endCameraPos.y = endHeight;
            camera.transform.position = endCameraPos;

            var centerFieldPoint = inputManager.CenterFieldOfView ?? Vector3.zero;
            var direction = point - centerFieldPoint;
            camera.transform.position = cameraTransform;

            var requirePosition = camera.transform.position + direction;
            requirePosition.y = endHeight;

            // StopAllCoroutines ends any running glide before a new one starts, so only one
            // MoveToPoint drives the transform.
            if (_moveCameraCoroutine != null)
            {
                StopAllCoroutines();
            }

            _moveCameraCoroutine = StartCoroutine(MoveToPoint(requirePosition));
        }

        /// <summary>
        /// Instant horizontal version: it shifts the camera by the flat offset from the current
        /// view centre to point, leaving height unchanged. With centre (10, 0, 5) and point (14, 3,
        /// 2), the camera moves by (4, 0, -3).
        /// </summary>
        public void TakeFocusPoint(Vector3 point)
        {
            if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "obj not active");
                return;
            }

            if (!inputManager || !camera)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "input manager or camera is null");
                return;
            }

            freeFlySwipe.IsLocked = true;

            var centerPoint = inputManager.CenterFieldOfView ?? Vector3.zero;
            var direction = point - centerPoint;
            direction.y = 0;
            camera.transform.position += direction;

            freeFlySwipe.IsLocked = false;
            // Re-allows camera motion that zoom limits may have switched off.
            CameraBase.CanCamMove = true;
        }

        /// <summary>
        /// Uses the current height as the start, so the ease runs from wherever the camera is now.
        /// </summary>
        public void TakeFocus(Vector3 point, float endHeight)
        {
            CameraBase.CanCamMove = true;
            TakeFocus(point, camera.transform.position.y, endHeight);
        }

        /// <summary>
        /// Picks one of two paths. If start and end heights and the current height all agree within
        /// _takeFocusThreshold, there is only a horizontal move, done as a smooth glide. Otherwise
        /// the camera jumps to startHeight, is shifted horizontally at once, and LateUpdate then
        /// eases the height to endHeight.
        /// </summary>
        public void TakeFocus(Vector3 point, float startHeight, float endHeight)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (!inputManager || !camera)
            {
                return;
            }

            // With the threshold at 20, going from 228 to 190 differs by 38 and takes the easing
            // path, while 200 to 210 at a current height of 205 only glides.
            if (startHeight.EqualsThreshold(endHeight, _takeFocusThreshold) && startHeight.EqualsThreshold(transform.position.y, _takeFocusThreshold))
            {
                var centerPoint = inputManager.CenterFieldOfView ?? Vector3.zero;

                var direction = point - centerPoint;
                direction.y = 0;

                var requiredPosition = camera.transform.position + direction;

                if (_moveCameraCoroutine != null)
                {
                    StopAllCoroutines();
                }

                _moveCameraCoroutine = StartCoroutine(MoveToPoint(requiredPosition));
            }
            else
            {
                Vector3 startCameraPos = camera.transform.position;
                startCameraPos.y = startHeight;
                camera.transform.position = startCameraPos;

                freeFlySwipe.IsLocked = true;

                var centerPoint = inputManager.CenterFieldOfView ?? Vector3.zero;
                var direction = point - centerPoint;
                direction.y = 0;
                camera.transform.position += direction;

                freeFlySwipe.IsLocked = false;

                TakeHeight = true;
                // Touch input is ignored during the ease; CrutchForIntro turns it back on once the
                // target height is reached.
                _isCameraCanMove = false;

                ResetTouchInfo();

                _startHeight = startHeight;
                _endHeight = endHeight;
                // Used as the denominator for ease progress. Example: 228 down to 190 gives 38.
                // It is zero when start and end heights match; the ease then counts as complete.
                _totalDistance = Mathf.Abs(_startHeight - _endHeight);
            }
        }

        /// <summary>
        /// Same as the instant TakeFocusPoint, but first sets the height to targetHeight so the
        /// view centre is read at that height. HechHeight uses it to pull the camera under a
        /// reduced maximum.
        /// </summary>
        public void TakeFocusImmediatly(Vector3 point, float targetHeight)
        {
            if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "obj not active");
                return;
            }

            if (!inputManager || !camera)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "input manager or camera is null");
                return;
            }

            var currentPos = camera.gameObject.transform.position;
            currentPos.y = targetHeight;
            camera.gameObject.transform.position = currentPos;

            freeFlySwipe.IsLocked = true;

            var centerPoint = inputManager.CenterFieldOfView ?? Vector3.zero;

            var direction = point - centerPoint;
            direction.y = 0;

            camera.transform.position += direction;

            freeFlySwipe.IsLocked = false;
        }

        /// <summary>
        /// Also makes the mover drop any drag it has in progress, so a lock mid-gesture does not
        /// resume that drag later.
        /// </summary>
        public void LockCamera()
        {
            lockCamera = true;

            if (freeFlySwipe != null)
            {
                freeFlySwipe.IsLocked = true;
            }

            if (moveCamera != null)
            {
                moveCamera.ResetCondition();
            }
        }

        public void UnLockCamera()
        {
            // Returns at once when lockCamera is already clear, so in that case the swipe lock and
            // mover state are left untouched.
            if (!lockCamera)
            {
                return;
            }

            lockCamera = false;

            if (freeFlySwipe != null)
            {
                freeFlySwipe.IsLocked = false;
            }

            if (moveCamera != null)
            {
                moveCamera.ResetCondition();
            }
        }

        #endregion

        #region Private


        /// <summary>
        /// One-shot handler: it unsubscribes on the first state change. When that change lands in
        /// BATTLE, the start focus runs after 0.25 s.
        /// </summary>
        private void GameStateManagerCHANGE(State previous, State current)
        {
            if (_gameStateManager != null)
            {
                _gameStateManager.CHANGE -= GameStateManagerCHANGE;
            }

            if (_gameStateManager != null && _gameStateManager.Current == GameState.BATTLE)
            {
                Invoke("TakeFocusOnStart", 0.25f);
            }
        }


        /// <summary>
        /// Entry for touch frames. Frames are ignored while a height ease runs. They are reset on
        /// empty input, an open HUD or three or more fingers, and also for a two-finger frame
        /// within 0.2 s of a touch ending. MarkersHandler must run before the moving and pinch
        /// handlers, because they read the points it stores.
        /// </summary>
        private void HandleOnTouch(InputSystem.Touch[] obj)
        {
            if (!_isCameraCanMove)
            {
                return;
            }

            if (obj.IsNullOrEmpty() || _isHudOpen || obj.Length > 2)
            {
                ResetTouchInfo();
                return;
            }

            if (obj.Length > 1 && Time.time < _onTouchChangeTimer)
            {
                ResetTouchInfo();
                return;
            }

            MarkersHandler(obj);
            MovingHandler(obj);
            PinchHandler(obj);
        }

        private bool _isCameraCanMove = true;

        /// <summary>
        /// Wheel zoom locks free-fly swiping while it acts; KeyUpHandler unlocks it once the wheel
        /// reads zero with no touches.
        /// </summary>
        private void HandleOnScrollWheel(float arg2, Vector3 center)
        {
            if (lockCameraLocal || lockCamera || scrollWheelZoom == null || _isHudOpen)
            {
                return;
            }

            if (freeFlySwipe != null && !freeFlySwipe.IsLocked)
            {
                freeFlySwipe.IsLocked = true;
            }

            scrollWheelZoom.ZoomingHandler(arg2, center);
            
            // Marks that the player moved the camera; WillChangePosition reads this flag.
            _isChangedPosition = true;
        }

        /// <summary>
        /// Height tolerance in world units that TakeFocus uses to decide between a glide and a
        /// height ease.
        /// </summary>
        private float _takeFocusThreshold = 20;

        /// <summary>
        /// Finds the top zoom height by trial. The transform is moved to the origin, and the wheel
        /// zoom is stepped outward by -0.1 until CameraBase.CanCamMove turns false, for at most 300
        /// steps. The height reached is cached, and the original position and flag are restored. A
        /// positive cache short-circuits the probe, and 340 is returned when no zoom helper exists
        /// yet.
        /// </summary>
        private float CalculateMaxHeight()
        {
            if (scrollWheelZoom == null)
            {
                return 340;
            }

            if (_maxCameraHeight > 0)
            {
                return _maxCameraHeight;
            }

            var currPos = transform.position;
            transform.position = Vector3.zero;

            var c = 0;
            var canZoomDirectionHandling = CameraBase.CanCamMove;
            while (CameraBase.CanCamMove && c < 300)
            {
                scrollWheelZoom.ZoomingHandler(-0.1f, Vector3.zero);
                c++;
            }

            _maxCameraHeight = transform.position.y;

            transform.position = currPos;
            CameraBase.CanCamMove = canZoomDirectionHandling;
            return _maxCameraHeight;
        }

        /// <summary>
        /// Public hook for a newly loaded location: it stores it, drops touch state and runs the
        /// start focus straight away, without the 0.25 s delay used for battle state changes.
        /// </summary>
        public void HandleLoaded(Location obj)
        {
            if (!obj)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "location is null");
                return;
            }

            currentLocation = obj;

            ResetTouchInfo();

            TakeFocusOnStart();
        }

        /// <summary>
        /// Both the end of a CameraMove target and the end of a rotation clear both lock flags.
        /// </summary>
        private void HandleOnTarget()
        {
            UnLockCamera();
            lockCameraLocal = false;
        }

        private void HandleEndRotation()
        {
            UnLockCamera();
            lockCameraLocal = false;
        }

        private LocationModel _locationModel;
        private LocationStateManager _gameStateManager;

        #endregion

        #region Internals


        /// <summary>
        /// When the state manager has no current state yet, it waits for the first change.
        /// Otherwise it focuses only on entry into BATTLE, meaning the previous state was something
        /// else, after a 0.25 s delay.
        /// </summary>
        private void OnEnableCameraStart()
        {
            _gameStateManager = currentLocation.StateManager;

            if (_gameStateManager == null)
            {
                return;
            }

            if (_gameStateManager.Current == null)
            {
                _gameStateManager.CHANGE += GameStateManagerCHANGE;
            }
            else
            {
                if (_gameStateManager != null && _gameStateManager.Current == GameState.BATTLE
                    && _gameStateManager.Previous != GameState.BATTLE)
                {
                    Invoke("TakeFocusOnStart", 0.25f);
                }
            }
        }

        private bool _isPreviousScreenHorizontal = true;

        /// <summary>
        /// _isPreviousScreenHorizontal starts true, so a game that starts in portrait counts as a
        /// flip on the first frame. On each flip camera motion is re-enabled and HechHeight runs
        /// about one frame later, once the new screen size applies.
        /// </summary>
        private void ScreenOrientationHandler()
        {
            //чтобы поймать первый орентейшн
            if (Screen.width >= Screen.height && !_isPreviousScreenHorizontal)
            {
                _isPreviousScreenHorizontal = true;

                CameraBase.CanCamMove = true;

                Invoke("HechHeight", Time.deltaTime);

            }
            else if (Screen.width < Screen.height && _isPreviousScreenHorizontal)
            {

                _isPreviousScreenHorizontal = false;

                CameraBase.CanCamMove = true;

                Invoke("HechHeight", Time.deltaTime);
            }
        }

        /// <summary>
        /// -1 means not yet measured; CalculateMaxHeight treats values of zero or less as missing.
        /// </summary>
        private float _maxCameraHeight = -1;

        /// <summary>
        /// Drops the cached max height and measures it again for the current screen. If the camera
        /// now sits above the new maximum, it is snapped down to it, centred on the current view
        /// centre.
        /// </summary>
        private void HechHeight()
        {
            _maxCameraHeight = -1;

            CalculateMaxHeight();

            if (transform.position.y > _maxCameraHeight && inputManager)
            {
                if (inputManager.CenterFieldOfView.HasValue)
                {
                    TakeFocusImmediatly(inputManager.CenterFieldOfView.Value, _maxCameraHeight);
                }
            }
        }

        /// <summary>
        /// Ends any drag in the mover and clears sampled touch points.
        /// </summary>
        private void ResetTouchInfo()
        {
            if (moveCamera != null)
            {
                moveCamera.ResetCondition();
            }

            DestroyMarkers();
        }

        private GameObject CreateTouchMarker(GameObject prefab)
        {
            if (prefab == null)
            {
                return null;
            }

            return Instantiate(prefab);
        }

        /// <summary>
        /// Maps a free-sector count to the focus height used by TakeFocusOnStart. The lookup fails
        /// for counts outside 2..9, but the caller clamps the count first.
        /// </summary>
        private void InitFreeSpaceToCameraHeight()
        {
            if (_freeSectorsToCameraHeight != null)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "allready initialized");
                return;
            }

            _freeSectorsToCameraHeight = new Dictionary<int, float>
            {
                {2, 128},
                {3, 220},
                {4, 270},
                {5, 190},
                {6, 192},
                {7, 238},
                {8, 238},
                {9, 238}
            };
        }

        /// <summary>
        /// ключ количество свободных секторов
        /// значение координаты на которые нужно сфокусироватьися 
        /// </summary>
        private void InitFreeSpaceToPositinDict()
        {
            if (_freeSectorsToPosition != null)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "allready initialized");
                return;
            }

            _freeSectorsToPosition = new Dictionary<int, Vector3>
            {
                {2, new Vector3(-12.39f, 0, -33)},
                {3, new Vector3(-0.89f, 0, -21.82f)},
                {4, new Vector3(0, 0, -12)},
                {5, new Vector3(4.5f, 0, -13.97f)},
                {6, new Vector3(2.58f, 0, -11.48f)},
                {7, new Vector3(0, 0, -10)},
                {8, new Vector3(0, 0, -10)},
                {9, new Vector3(0, 0, -10)}
            };
        }

        private Coroutine _moveCameraCoroutine;


        /// <summary>
        /// Lerps the transform toward point by Time.deltaTime * 5 of the remaining gap each frame;
        /// at 60 fps that is about 8% of the gap per frame, so motion slows as it closes. Within
        /// 0.1 units it snaps to point, releases the swipe lock and clears the coroutine handle.
        /// </summary>
        private IEnumerator MoveToPoint(Vector3 point)
        {
            freeFlySwipe.IsLocked = true;
            CrutchForIntro();

            while (Vector3.Distance(transform.position, point) > 0.1f)
            {
                transform.position = Vector3.Lerp(transform.position, point, Time.deltaTime * 5);
                yield return null;
            }

            transform.position = point;

            freeFlySwipe.IsLocked = false;

            _moveCameraCoroutine = null;
        }

        /// <summary>
        /// Advances one frame of the height ease. The camera moves along its forward axis, reversed
        /// when it is below the target, at 300 units per second scaled by the curve. Progress is 1
        /// minus the remaining gap over the total: from 300 to 200 while at 250 it is 0.5. Once the
        /// target is reached or passed, the ease stops and input returns after 0.1 s.
        /// </summary>
        private void TakeHeightHandler(float targetHeight)
        {
            //такой код нужен чтобы камера не вращалась
            freeFlySwipe.IsLocked = true;
            int sign = camera.gameObject.transform.position.y >= targetHeight ? 1 : -1;
            Vector3 direction = camera.gameObject.transform.forward * sign;

            var currentPercent = _totalDistance > 0
                ? 1 - Mathf.Abs(targetHeight - camera.gameObject.transform.position.y) / _totalDistance
                : 1;
            // A missing curve yields a factor of 0, so the camera then makes no progress.
            var smothFactor = GetSmothFactor(currentPercent);

            camera.transform.Translate(direction * 300 * Time.deltaTime * smothFactor);
            // Clears touch state every frame so no drag or pinch builds up during the ease.
            ResetTouchInfo();
            DestroyMarkers();

            bool isLess = sign > 0 && camera.gameObject.transform.position[1] <= targetHeight;
            bool isLarge = sign < 0 && camera.gameObject.transform.position[1] >= targetHeight;

            if (isLess || isLarge)
            {
                TakeHeight = false;
                Invoke("CrutchForIntro", _onLoadDelay);
                return;
            }
        }

        /// <summary>
        /// Restores player input after a scripted move: it unlocks swiping, clears touch state and
        /// sets _isCameraCanMove.
        /// </summary>
        private void CrutchForIntro()
        {
            freeFlySwipe.IsLocked = false;
            ResetTouchInfo();
            DestroyMarkers();
            _isCameraCanMove = true;
        }

        /// <summary>
        /// Moves the camera along its forward axis at a constant 300 units per second, with no
        /// easing, and stops on the first frame it reaches or crosses targetHeight.
        /// </summary>
        private IEnumerator TakeHeightCoroutine(float targetHeight)
        {
            int sign = camera.gameObject.transform.position[1] >= targetHeight ? 1 : -1;
            Vector3 direction = camera.gameObject.transform.forward * sign;

            while (true)
            {
                if (sign > 0)
                {
                    if (camera.gameObject.transform.position[1] <= targetHeight)
                    {
                        yield break;
                    }
                }

                if (sign < 0)
                {
                    if (camera.gameObject.transform.position[1] >= targetHeight)
                    {
                        yield break;
                    }
                }

                camera.gameObject.transform.Translate(direction * 300 * Time.deltaTime);

                yield return null;
            }
        }

        /// <summary>
        /// Evaluates the zoom curve at the given progress; TakeHeightHandler multiplies its step by
        /// the result.
        /// </summary>
        private float GetSmothFactor(float currentPercent)
        {
            if (_zoomInCurve == null)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "_animationCurve is null");
                return 0;
            }

            return _zoomInCurve.Evaluate(currentPercent);
        }

        /// <summary>
        /// Chooses the opening view from the landscape building count. Free sectors are 9 minus
        /// that count, and values outside 2..9 are replaced by 2; for example, 4 landscape
        /// buildings give 5. The camera is raised 20% above the height for that count and then
        /// eased down onto the mapped point. For 5 sectors, 190 becomes 228, easing back to 190.
        /// </summary>
        private void TakeFocusOnStart()
        {
            if (!_locationBuildingManager)
            {
                return;
            }


            var list = _locationBuildingManager.GetByType(BuildingType.Landscape);

            var builddingsCount = list?.Count ?? 0;

            var count = 9 - builddingsCount;

            if (count < 2 || count > 9)
            {
                count = 2;
            }

            if (_freeSectorsToPosition == null)
            {
                InitFreeSpaceToPositinDict();
            }

            Vector3 point = Vector3.zero;

            if (!_freeSectorsToPosition.TryGetValue(count, out point))
            {
                return;
            }

            var height = 170f;

            if (_freeSectorsToCameraHeight == null)
            {
                InitFreeSpaceToCameraHeight();
            }

            if (!_freeSectorsToCameraHeight.TryGetValue(count, out height))
            {
                return;
            }

            var position = camera.transform.position;
            position.y = height + height * _onTouchChangeDelayTime;
            // Camera motion is switched off for counts above 6 and left as it was for lower
            // counts.
            CameraBase.CanCamMove &= count <= 6;
            camera.transform.position = position;
                        
            ResetTouchInfo();
            TakeFocus(point, height);
        }

        /// <summary>
        /// Runs every frame. When neither lock is set and there are no touches, a press is closed:
        /// the mover resets if a press was active and the press flags are cleared. Each zoom helper
        /// then gets a zero-delta call at the mouse point. The wheel part also needs the wheel
        /// value to be near zero, and it releases the swipe lock that HandleOnScrollWheel set.
        /// </summary>
        private void KeyUpHandler()
        {
            if (!lockCamera && !lockCameraLocal)
            {
                if (inputManager != null && scrollWheelZoom != null && Mathf.Approximately(inputManager.CurrentScrollWheel, 0) &&
                    inputManager.CurrentTouchCount == 0)
                {
                    if (freeFlySwipe != null && freeFlySwipe.IsLocked)
                    {
                        freeFlySwipe.IsLocked = false;
                    }

                    if (isDownPress)
                    {
                        moveCamera.ResetCondition();
                    }

                    isDownPress = false;
                    _pressPosition = null;

                    if (inputManager.CurrentMousePoint != null)
                    {
                        scrollWheelZoom.ZoomingHandler(0, inputManager.CurrentMousePoint.Value);
                    }
                }
            }

            if (!lockCamera && !lockCameraLocal)
            {
                if (inputManager != null && touchPinch != null && inputManager.CurrentTouchCount == 0)
                {
                    if (isDownPress)
                    {
                        moveCamera.ResetCondition();
                    }

                    isDownPress = false;
                    _pressPosition = null;

                    if (inputManager.CurrentMousePoint != null)
                    {
                        touchPinch.ZoomingHandler(0, inputManager.CurrentMousePoint.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Needed to start scene
        /// </summary>
        public void SetDefaultCamConditions()
        {
            CamDefaultTransform camReposition = null;

            if (currentLocation != null)
            {
                camReposition = currentLocation.CameraDefaultTransform;
            }
            if (camera == null || camReposition == null)
            {
                return;
            }

            camera.transform.position = camReposition.CamPosition;
            camera.transform.rotation = Quaternion.Euler(camReposition.CamRotation);
            CameraBase.CanCamMove = true;
        }

        private void Init()
        {
            // Becomes 0.3% of screen height in pixels; on a 1080-pixel-tall screen that is 3.24.
            threshold = 0.3f;
            threshold = Screen.height / 100f * threshold;

            if (rotator)
            {
                rotator.OnEndRotation += HandleEndRotation;
            }

            if (inputManager != null)
            {
                inputManager.OnTouch += HandleOnTouch;
                inputManager.OnScrollWheel += HandleOnScrollWheel;
            }

            if (cameraMove != null)
            {
                cameraMove.OnTarget += HandleOnTarget;
            }

            // The helpers receive the camera, input and location as they are at this point; a
            // location assigned later by HandleLoaded does not reach them.
            scrollWheelZoom = new ScrollWheelZoom(camera, inputManager, currentLocation);
            touchPinch = new PinchZoom(camera, inputManager, currentLocation);
            moveCamera = new CameraMover(camera, inputManager, currentLocation);
        }

        /// <summary>
        /// Returns how much the pinch has narrowed in world units: the stored start spacing minus
        /// the current distance between the two fingers' world points. Fingers moving from 20 units
        /// apart to 15 give +5, and spreading gives a negative value. It returns null until
        /// MarkersHandler has stored both points.
        /// </summary>
        private float? GetTouchMagnitudeDiffPoint(InputSystem.Touch zero, InputSystem.Touch one)
        {
            if (touchPointPositionFirst == null || touchPointPositionSecond == null)
            {
                return null;
            }

            var zeroPoint = ScreenToWorldCoordinates(zero.Position);
            var onePoint = ScreenToWorldCoordinates(one.Position);

            var previousMagnitude = touchMagnitude ??
                                    (touchPointPositionFirst.Value - touchPointPositionSecond.Value).magnitude;

            var currentMagnitude = (zeroPoint - onePoint).magnitude;

            var touchMagnitudeDiff = previousMagnitude - currentMagnitude;

            return touchMagnitudeDiff;
        }

        /// <summary>
        /// Projects a screen point onto the location collider; it returns the origin when no input
        /// manager exists or the ray misses.
        /// </summary>
        private Vector3 ScreenToWorldCoordinates(Vector3 position)
        {
            if (inputManager == null)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "Needed managers is null.");
                return Vector3.zero;
            }

            var zeroRay = inputManager.GetRaycastHitOnLocationCollider(position);

            if (zeroRay == null)
            {
                Logger.LogWarningFormat("{0} is null.", "zeroRay");
                return Vector3.zero;
            }

            return zeroRay.Value.point;
        }

        /// <summary>
        /// Builds a sphere of scale 3 at the point and parents it under the marker pool, creating
        /// the pool if needed. Its collider is disabled so it takes no part in physics queries.
        /// </summary>
        private GameObject CreateMarker(Vector3 locationPosition)
        {
            if (inputManager == null)
            {
                return null;
            }

            var original = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            if (original == null)
            {
                return null;
            }

            original.transform.position = locationPosition;
            original.transform.localScale = new Vector3(3, 3, 3);

            var boxColl = original.GetComponent<SphereCollider>();

            if (boxColl)
            {
                boxColl.enabled = false;
            }

            if (pool == null)
            {
                pool = new GameObject("Marker pool");
            }

            pool.AddChild(original);

            return original;
        }

        /// <summary>
        /// Clearing the stored points is what makes MarkersHandler sample new anchors on the next
        /// touch. Marker objects are destroyed only when markers are enabled.
        /// </summary>
        private void DestroyMarkers()
        {
            if (createMarkers && pool != null)
            {
                DestroyImmediate(pool);
                pool = null;
            }

            touchPointPositionCenter = null;
            touchPointPositionFirst = null;
            touchPointPositionSecond = null;
        }

        /// <summary>
        /// Samples anchors for the current gesture. The first finger's world point is stored once.
        /// When two fingers are down and the centre or second point is missing, the second point,
        /// their spacing and the point under their screen midpoint are stored. If the two world
        /// points lie within 1 unit, the second is resampled from the first finger. With one
        /// finger, the centre becomes the first point.
        /// </summary>
        private void MarkersHandler(InputSystem.Touch[] touches)
        {
            if (touches == null && touches.Length == 0 || GlobalInputController.IsOverUI)
            {
                DestroyMarkers();
                return;
            }

            if (touchPointPositionFirst == null && touches.Length > 0 && touches[0] != null)
            {
                touchPointPositionFirst = ScreenToWorldCoordinates(touches[0].Position);
                if (createMarkers)
                {
                    touchPointFirst = CreateMarker(touchPointPositionFirst.Value);
                    touchPointFirst.GetComponent<Renderer>().material.color = Color.red;
                    touchPointFirst.name = "First";
                }
            }

            if (touchPointPositionCenter == null || touchPointPositionSecond == null)
            {
                if (touches.Length > 1 && touches[1] != null)
                {
                    touchPointPositionSecond = ScreenToWorldCoordinates(touches[1].Position);

                    var distance =
                        Vector3.Distance(touchPointPositionFirst.Value, touchPointPositionSecond.Value);
                    if (distance < 1f)
                    {
                        touchPointPositionSecond = ScreenToWorldCoordinates(touches[0].Position);
                    }

                    if (touchPointPositionFirst != null && touchPointPositionSecond != null)
                    {
                        touchMagnitude = (touchPointPositionFirst.Value - touchPointPositionSecond.Value).magnitude;
                    }

                    if (createMarkers)
                    {
                        touchPointSecond = CreateMarker(touchPointPositionSecond.Value);
                        touchPointSecond.GetComponent<Renderer>().material.color = Color.blue;
                        touchPointSecond.name = "Second";
                    }

                    var middlePointPosition = touches[0].Position + (touches[1].Position - touches[0].Position) * 0.5f;
                    var hitPoint = inputManager.GetRaycastHitOnLocationCollider(middlePointPosition);

                    // If the midpoint misses the collider, the centre stays null; the next frame
                    // retries, and the pinch and drag handlers skip until then.
                    if (hitPoint == null)
                    {
                        return;
                    }

                    touchPointPositionCenter = hitPoint.Value.point;

                    if (createMarkers)
                    {
                        touchPointCenter = CreateMarker(touchPointPositionCenter.Value);
                        touchPointCenter.GetComponent<Renderer>().material.color = Color.white;
                        touchPointCenter.name = "Center";
                    }
                }
            }

            if (touches.Length == 1)
            {
                touchPointPositionCenter = touchPointPositionFirst;
                touchPointPositionSecond = null;

                if (createMarkers)
                {
                    DestroyImmediate(touchPointSecond);
                    DestroyImmediate(touchPointCenter);
                }
            }
        }

        /// <summary>
        /// Zooms with the pinch delta about the stored centre point. Frames with one or more than
        /// two touches are ignored. Zooming is blocked at the 40 floor for negative deltas and at
        /// the top height for positive ones; in those cases touch points are dropped so the pinch
        /// starts fresh. A zero delta at either bound does nothing.
        /// </summary>
        private void PinchHandler(InputSystem.Touch[] touches)
        {
            if (touchPinch == null || touches == null ||
                inputManager == null || touches.Length == 1 || touches.Length > 2)
            {
                return;
            }

            if (touches.Length == 0)
            {
                if (inputManager.CurrentMousePoint == null)
                {
                    return;
                }

                touchPinch.ZoomingHandler(0, inputManager.CurrentMousePoint.Value);
                return;
            }

            foreach (var touch in touches)
            {
                if (touch == null)
                {
                    return;
                }
            }

            var dir = GetTouchMagnitudeDiffPoint(touches[0], touches[1]);

            if (!dir.HasValue || touchPointPositionCenter == null)
            {
                return;
            }

            bool camIsDown = camera.transform.position.y.EqualsThreshold(40f, 0.1f) && dir.Value < 0;
            bool camIsUp = camera.transform.position.y.EqualsThreshold(CameraBase.MaxHeight, 0.1f) && dir.Value > 0;

            if (camIsDown || camIsUp)
            {
                DestroyMarkers();
                return;
            }
            else
            {
                bool camIsDownFull = camera.transform.position.y.EqualsThreshold(40f, 0.1f) && dir.Value == 0;
                bool camIsUpFull = camera.transform.position.y.EqualsThreshold(CameraBase.MaxHeight, 0.1f) && dir.Value == 0;

                if (camIsDownFull || camIsUpFull)
                {
                    return;
                }
            }

            if (!lockCameraLocal && !lockCamera)
            {
                touchPinch.ZoomingHandler(dir.Value, touchPointPositionCenter.Value);
            }

            // The flag is set for any delta above 0.1, whether or not a lock stopped the zoom.
            if (Mathf.Abs(dir.Value) > 0.1f)
            {
                _isChangedPosition = true;
            }
        }

        /// <summary>
        /// Returns the world point under one finger, or under the screen midpoint of two fingers.
        /// Both fingers must also hit the collider, so a two-finger point exists only when all
        /// three rays hit.
        /// </summary>
        private Vector3? GetTouchPoint(InputSystem.Touch[] touches)
        {
            if (touches == null
                || touches.Length > 2
                || inputManager == null)
            {
                return null;
            }

            if (touches.Length == 1 && touches[0] != null)
            {
                var hit = inputManager.GetRaycastHitOnLocationCollider(touches[0].Position);

                if (hit == null)
                {
                    return null;
                }

                return hit.Value.point;
            }

            if (touches.Length == 2 && touches[0] != null && touches[1] != null)
            {
                var oneHit = inputManager.GetRaycastHitOnLocationCollider(touches[0].Position);

                if (oneHit == null)
                {
                    return null;
                }

                var twoHit = inputManager.GetRaycastHitOnLocationCollider(touches[1].Position);

                if (twoHit == null)
                {
                    return null;
                }

                var middlePointPosition = touches[0].Position + (touches[1].Position - touches[0].Position) * 0.5f;
                var hitPoint = inputManager.GetRaycastHitOnLocationCollider(middlePointPosition);

                if (hitPoint == null)
                {
                    return null;
                }

                return hitPoint.Value.point;
            }

            return null;
        }

        /// <summary>
        /// Any touch frame stops a running glide. An Ended phase on any finger takes priority, then
        /// Moved, then Began. Each path uses the stored centre as the anchor and the live touch
        /// point as the current point.
        /// </summary>
        private void MovingHandler(InputSystem.Touch[] touches)
        {
            if (touches == null || touches.Length > 2 || inputManager == null)
            {
                return;
            }

            if (_moveCameraCoroutine != null)
            {
                StopAllCoroutines();
            }

            foreach (var touch in touches)
            {
                if (touch == null)
                {
                    return;
                }
            }

            foreach (var inputTouch in touches)
            {
                if (inputTouch.Phase == TouchPhase.Ended)
                {
                    HandleOnMouseUp(touches);
                    return;
                }
            }

            foreach (var inputTouch in touches)
            {
                if (inputTouch.Phase == TouchPhase.Moved)
                {
                    var movingPoint = GetTouchPoint(touches);

                    if (movingPoint == null || touchPointPositionCenter == null)
                    {
                        return;
                    }

                    HandleOnMousePressed(touchPointPositionCenter.Value, movingPoint.Value);

                    return;
                }
            }

            foreach (var inputTouch in touches)
            {
                if (inputTouch.Phase == TouchPhase.Began)
                {
                    var movingPoint = GetTouchPoint(touches);

                    if (movingPoint == null || touchPointPositionCenter == null)
                    {
                        return;
                    }

                    HandleOnMouseDown(touchPointPositionCenter.Value, movingPoint.Value);

                    return;
                }
            }
        }

        /// <summary>
        /// Starts a drag: the mover is reset and seeded with the anchor and current point, and
        /// isDownPress opens the press for later Moved frames.
        /// </summary>
        private void HandleOnMouseDown(Vector3 targetPoint, Vector3 currentPoint)
        {
            if (moveCamera == null)
            {
                return;
            }

            isDownPress = true;
            moveCamera.ResetCondition();
            moveCamera.MovingHandler(targetPoint, currentPoint);
        }

        /// <summary>
        /// Without an open press, or while locked, it only drops touch points. A drag frame that
        /// moves the transform by at least 0.5 units counts as a player position change.
        /// </summary>
        private void HandleOnMousePressed(Vector3 targetPoint, Vector3 currentPoint)
        {
            if (moveCamera == null || !isDownPress || lockCameraLocal || lockCamera)
            {
                DestroyMarkers();
                return;
            }

            var currentPos = transform.position;

            moveCamera.MovingHandler(targetPoint, currentPoint);

            if (Vector3.Distance(currentPos, transform.position) >= _moveThreshold)
            {
                _isChangedPosition = true;
            }
        }

        /// <summary>
        /// A null or empty array also clears isDownPress. A real release resets touch state and
        /// blocks two-finger input for 0.2 s. The press flag itself is cleared by KeyUpHandler once
        /// no touches remain.
        /// </summary>
        private void HandleOnMouseUp(InputSystem.Touch[] touches = null)
        {
            if (touches.IsNullOrEmpty())
            {
                isDownPress = false;
                ResetTouchInfo();
                return;
            }

            ResetTouchInfo();
            _onTouchChangeTimer = Time.time + _onTouchChangeDelayTime;
        }

        #endregion

        #endregion
    }
}
