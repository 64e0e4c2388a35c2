/*
 * Polls Unity's legacy touch and scroll input each LateUpdate, converts touches into
 * InputSystem.Touch arrays and forwards them through the OnTouch and OnScrollWheel events. It also
 * projects screen points onto the location collider for callers. LateUpdate runs InputHandler,
 * which does nothing while the camera controller reports a HUD open and otherwise calls the down,
 * pressed, up and scroll handlers in that order; MouseUpCheckHandler runs after it. previousPoint,
 * isOverUI and isOnMouseUpSend carry state between those handlers and across frames. Initialize
 * takes the collider from the injected LocationCollider; until then every location raycast logs an
 * error and returns null.
 */
using Common.Utilities;
using INPUT.Data;
using Injection;
using Locations;
using Locations.Managers;
using UnityEngine;
using Utilities.ExtensionsMethods;
using CameraController.Logic;

public class GlobalInputController : LocationManager
{
    #region Fields

    [SerializeField] private Camera currentCamera;
    /// <summary>
    /// The only collider that GetRaycastHitOnLocationCollider tests; it is assigned in Initialize.
    /// </summary>
    private Collider locationCollider;
    [Inject] private LocationCollider currentLocationCollider;
    /// <summary>
    /// True once an Ended touch has reached listeners, and reset by the next Began. Because it
    /// starts false, the first frame with no touches sends an Ended at previousPoint.
    /// </summary>
    private bool isOnMouseUpSend = false;

    [SerializeField] [Range(0.1f, 2)] private float doubleClickTime = 0.5f;

    /// <summary>
    /// Screen position the current touch is measured from. It advances only when a pressed frame
    /// counts as Moved, and it is where MouseUpCheckHandler places its synthetic Ended.
    /// </summary>
    private Vector3 previousPoint;
    private Vector3 touchPosition;
    private int clickCount;
    /// <summary>
    /// Distance passed to EqualsThreshold to choose between Stationary and Moved.
    /// </summary>
    private float threshold = 0.5f;
    private float nextTimeClick = -1;
    private float thresholdClick = 0.1f;

    private readonly OneListener<InputSystem.Touch[]> _onTouch =
        new OneListener<InputSystem.Touch[]>();

    private readonly OneListener<float, Vector3> _onScrollWheelListener =
        new OneListener<float, Vector3>();

    public event System.Action<InputSystem.Touch[]> OnTouch
    {
        add { _onTouch.Add(value); }
        remove { _onTouch.Remove(value); }
    }

    public event System.Action<float, Vector3> OnScrollWheel
    {
        add { _onScrollWheelListener.Add(value); }
        remove { _onScrollWheelListener.Remove(value); }
    }

    private void OnTouchHandler(InputSystem.Touch[] touches)
    {
        _onTouch.Invoke(touches);
    }

    private void OnScrollWheelHandler(float scrollValue, Vector3 center)
    {
        _onScrollWheelListener.Invoke(scrollValue, center);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Checks each active touch by fingerId, then the default pointer. The wrapper also answers
    /// true while its EventSystem is disabled, so a disabled UI blocks input the same way a pointer
    /// over UI does.
    /// </summary>
    public static bool IsOverUI
    {
        get
        {
            foreach (var touch in Input.touches)
            {
                var isTouchOverUi = UnityEngine.EventSystemWrapper.IsPointerOverGameObject(touch.fingerId);
                if (isTouchOverUi)
                {
                    return true;
                }
            }

            return UnityEngine.EventSystemWrapper.IsPointerOverGameObject();
        }
    }

    public Camera CurrentCamera
    {
        get { return currentCamera; }
    }

    public float CurrentScrollWheel
    {
        // Reads the legacy Input Manager axis named Mouse ScrollWheel, which is zero while the
        // wheel is still.
        get { return Input.GetAxis("Mouse ScrollWheel"); }
    }

    public int CurrentTouchCount
    {
        get { return Input.touchCount; }
    }

    /// <summary>
    /// Поточна точка курсору на полі
    /// </summary>
	public Vector3? CurrentMousePoint
    {
        get
        {
            // Null when the cursor ray misses the location collider, or when the camera or
            // collider is unset.
            var mousePosition = Input.mousePosition;
            var hit = GetRaycastHitOnLocationCollider(mousePosition);
            if (hit == null)
            {
                return null;
            }

            var mousePoint = hit.Value.point;
            return mousePoint;
        }
    }

    /// <summary>
    /// Точка розташована по центру камери на полі
    /// </summary>
    public Vector3? CenterFieldOfView
    {
        get
        {
            // Screen centre, for example (960, 540, 0) on a 1920 by 1080 display.
            var hit =
                GetRaycastHitOnLocationCollider(new Vector3(Screen.width/2.0f, Screen.height/2.0f, 0));
            if (hit == null) return null;
            return hit.Value.point;
        }
    }

    /// <summary>
    /// Променить приближення камери, що б отримати крайню точку відображення
    /// Найдальша точка. Вона залежить від рівня "FieldOfView"
    /// </summary>
    public Vector3? MinFieldOfViewDefault
    {
        get
        {
            if (currentCamera == null)
                return null;
            var defaultFov = currentCamera.fieldOfView;
            // The ray is built while the field of view is 20. The original value is restored
            // before the null check, so the camera is put back even on a miss.
            currentCamera.fieldOfView = 20;
            var point = GetRaycastHitOnLocationCollider(Vector3.zero);
            currentCamera.fieldOfView = defaultFov;

            if (point == null)
                return null;
            return point.Value.point;
        }
    }

    /// <summary>
    /// Променить приближення камери, що б отримати крайню точку відображення
    /// Найближча точка. Вона залежить від рівня "FieldOfView"
    /// </summary>
    public Vector3? MaxFieldOfViewDefault
    {
        get
        {
            if (currentCamera == null)
                return null;
            var defaultFov = currentCamera.fieldOfView;
            currentCamera.fieldOfView = 20;

            // Same temporary field of view as MinFieldOfViewDefault, but the ray goes through the
            // top-right screen corner.
            var point = GetRaycastHitOnLocationCollider(new Vector3(Screen.width, Screen.height, 0));
            currentCamera.fieldOfView = defaultFov;
            if (point == null)
                return null;
            return point.Value.point;
        }
    }

    /// <summary>
    /// Нижня ліва точка екрана на полі
    /// </summary>
    public Vector3? MinFieldOfViewPoint
    {
        get
        {
            var hit = GetRaycastHitOnLocationCollider(Vector3.zero);
            if (hit == null) return null;
            return hit.Value.point;
        }
    }

    /// <summary>
    /// Нижня права точка екрана на полі
    /// </summary>
    public Vector3? BottomRightFieldOfViewPoint
    {
        get
        {
            var hit = GetRaycastHitOnLocationCollider(new Vector3(Screen.width, 0, 0));
            if (hit == null) return null;
            return hit.Value.point;
        }
    }

    /// <summary>
    /// Верхня права точка екрана на полі
    /// </summary>
    public Vector3? MaxFieldOfViewPoint
    {
        get
        {
            var hit = GetRaycastHitOnLocationCollider(new Vector3(Screen.width, Screen.height, 0));
            if (hit == null) return null;
            return hit.Value.point;
        }
    }

    /// <summary>
    /// Верхня ліва точка екрана на полі
    /// </summary>
    public Vector3? UpLeftFieldOfViewPoint
    {
        get
        {
            var hit = GetRaycastHitOnLocationCollider(new Vector3(0, Screen.height, 0));
            if (hit == null) return null;
            return hit.Value.point;
        }
    }

    /// <summary>
    /// Мишка на екрані ?
    /// </summary>
	private bool IsMouseInScreen
    {
        get
        {
            var mousePosition = Input.mousePosition;
            // Edges count as outside: a cursor at x = 0 or x = Screen.width returns false, as do
            // positions off the game window.
            if (mousePosition.x >= Screen.width || mousePosition.y >= Screen.height || mousePosition.x <= 0 ||
                mousePosition.y <= 0)
                return false;
            return true;
        }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Both this method and Awake fall back to Camera.main, so the camera is set whichever runs
    /// first.
    /// </summary>
    protected override void Initialize()
    {
        if (currentCamera == null)
        {
            currentCamera = Camera.main;
        }

        if (currentLocationCollider != null)
        {
            locationCollider = currentLocationCollider.Collider;
        }
        else
        {
            Common.Utilities.Logger.LogWarning("currentLocationCollider is null");
        }
    }

    #endregion

    #region Mono

    void Awake()
    {
        if (currentCamera == null)
        {
            currentCamera = Camera.main;
        }

        // The controller is optional; when it is absent, InputHandler never skips input for an
        // open HUD.
        _cameraController = currentCamera.GetComponent<CameraController.Logic.CameraController>();
        if (_cameraController == null)
        {
            Common.Utilities.Logger.LogWarning("Camera not found, try use Camera.main.");
        }
    }

    private void LateUpdate()
    {
        // InputHandler runs first, so an Ended sent by OnUpHandler this frame sets isOnMouseUpSend
        // and suppresses the synthetic one.
        InputHandler();
        MouseUpCheckHandler();
    }

    #endregion

    private void OnDrawGizmos()
    {
        // Each property read repeats its raycast. The projected screen outline runs bottom-left,
        // top-left, top-right, bottom-right and back, and each edge is drawn only when both of its
        // corners hit.
        Gizmos.color = Color.magenta;
        if (MinFieldOfViewPoint != null)
        {
            if (UpLeftFieldOfViewPoint != null)
            {
                Gizmos.DrawLine(MinFieldOfViewPoint.Value, UpLeftFieldOfViewPoint.Value);
            }
        }
        if (UpLeftFieldOfViewPoint != null)
        {
            if (MaxFieldOfViewPoint != null)
            {
                Gizmos.DrawLine(UpLeftFieldOfViewPoint.Value, MaxFieldOfViewPoint.Value);
            }
        }
        if (MaxFieldOfViewPoint != null)
        {
            if (BottomRightFieldOfViewPoint != null)
            {
                Gizmos.DrawLine(MaxFieldOfViewPoint.Value, BottomRightFieldOfViewPoint.Value);
            }
        }
        if (BottomRightFieldOfViewPoint != null)
        {
            if (MinFieldOfViewPoint != null)
            {
                Gizmos.DrawLine(BottomRightFieldOfViewPoint.Value, MinFieldOfViewPoint.Value);
            }
        }
    }

    #region Private methods

    private void MouseUpCheckHandler()
    {
        // Runs outside InputHandler's HUD check, so a release is still reported while a HUD is
        // open.
        if (CurrentTouchCount == 0 && !isOnMouseUpSend)
        {
            OnTouchHandler(new[] {new InputSystem.Touch(TouchPhase.Ended, previousPoint)});
            isOnMouseUpSend = true;
        }
    }

    private CameraController.Logic.CameraController _cameraController = null;

    private void InputHandler()
    {
        // Unity's object bool conversion also treats a destroyed controller as absent.
        if (_cameraController && _cameraController.IsHudOpen)
        {
            return;
        }
        
        OnDownHandler();
        OnPressedHandler();
        OnUpHandler();
        ScrollHandler();
    }

    /// <summary>
    /// Latched by OnPressedHandler on each pressed frame, OR'd with isOnMouseUpSend in
    /// OnDownHandler every frame, and read by OnUpHandler to drop an Ended that happens over UI.
    /// </summary>
    private bool isOverUI;

    private void OnDownHandler()
    {
        Touch[] touches = null;
        Vector3 position = Vector3.zero;

        var isCorrectTouch = (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) &&
                             !IsOverUI;

        touches = Input.touches;

        // Runs on every frame, not only on a Began. Trace: after a release isOnMouseUpSend is
        // true, so a new touch's Began frame sets isOverUI. If that touch ends on the next frame
        // with no pressed frame to reset isOverUI, OnUpHandler skips the Ended, and
        // MouseUpCheckHandler sends one at previousPoint once no touches remain.
        isOverUI |= isOnMouseUpSend;

        if (isCorrectTouch)
        {
            // Taken from the mouse position rather than the touch, and later compared with the
            // first touch's position.
            previousPoint = Input.mousePosition;
            var myTouches = touches == null
                ? new[] {new InputSystem.Touch(TouchPhase.Began, position)}
                : FromUnityTouchToMyTouch(touches);
            OnTouchHandler(myTouches);
            touchPosition = myTouches[0].Position;

            isOnMouseUpSend = false;
        }
    }

    private void OnPressedHandler()
    {
        Touch[] touches = null;
        Vector3 position = Vector3.zero;

        // Covers the Moved, Stationary and Canceled phases of the first touch.
        var isCorrectTouch = Input.touchCount > 0 &&
                             (Input.GetTouch(0).phase != TouchPhase.Began) &&
                             Input.GetTouch(0).phase != TouchPhase.Ended;
        touches = Input.touches;

        if (isCorrectTouch)
        {
            // Refreshed only on pressed frames, so the value from the last such frame carries into
            // OnUpHandler.
            isOverUI = IsOverUI;
        }
        if (!isCorrectTouch || isOverUI)
            return;
        position = Input.GetTouch(0).position;

        // The computed phase reaches listeners only in the single-touch fallback; the converted
        // array keeps Unity's own phases. previousPoint still moves only on Moved.
        var phase = previousPoint.EqualsThreshold(position, threshold)
            ? TouchPhase.Stationary
            : TouchPhase.Moved;
        if (phase == TouchPhase.Moved)
            previousPoint = position;
        OnTouchHandler(touches == null ? new[] {new InputSystem.Touch(phase, position)} : FromUnityTouchToMyTouch(touches));
    }

    private void OnUpHandler()
    {
        bool isCorrectTouch;
        Vector3 position = Vector3.zero;
        Touch[] touches = null;

        isCorrectTouch = (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) &&
                         !isOverUI;
        touches = Input.touches;

        if (!isCorrectTouch)
        {
            return;
        }

        OnTouchHandler(touches == null ? new[] {new InputSystem.Touch(TouchPhase.Ended, position)} : FromUnityTouchToMyTouch(touches));
        // Tells MouseUpCheckHandler that an Ended has already been delivered.
        isOnMouseUpSend = true;
    }

    private float CalculateScreenShare(float distance)
    {
        // Fraction of the screen width; for example, 480 pixels on a 1920-wide screen gives 0.25.
        return distance / Screen.width;
    }

    private void ScrollHandler()
    {
        // Gated in order: cursor inside the screen, a nonzero axis, a hit on the location
        // collider, then no UI under the pointer. Listeners get the raw axis value and the world
        // hit point.
        if (!IsMouseInScreen)
            return;

        var scrollWheel = CurrentScrollWheel;
        if (Mathf.Approximately(scrollWheel, 0))
        {
            return;
        }

        var hit = GetRaycastHitOnLocationCollider(Input.mousePosition);
        if (hit == null || IsOverUI)
        {
            return;
        }

        OnScrollWheelHandler(scrollWheel, hit.Value.point);
    }

    private InputSystem.Touch[] FromUnityTouchToMyTouch(UnityEngine.Touch[] touches)
    {
        // Copies position, phase, fingerId and deltaPosition one to one, keeping the order and
        // length of the input.
        var myTouches = new InputSystem.Touch[touches.Length];

        for (var i = 0; i < touches.Length; i++)
        {
            myTouches[i] = new InputSystem.Touch
            {
                Position = touches[i].position,
                Phase = touches[i].phase,
                TouchId = touches[i].fingerId,
                DeltaPosition = touches[i].deltaPosition
            };
        }

        return myTouches;
    }

    public bool IsClickedLocationCollider(Vector3 position)
    {
        return GetRaycastHitOnLocationCollider(position) != null;
    }

    public RaycastHit? GetRaycastHitOnLocationCollider(Vector3 position)
    {
        if (currentCamera == null)
        {
            Common.Utilities.Logger.LogError("Camera not assigned.");
            return null;
        }

        if (locationCollider == null)
        {
            Common.Utilities.Logger.LogError("planeCollider not assigned.");
            return null;
        }

        var hit = new RaycastHit();
        var ray = currentCamera.ScreenPointToRay(position);
        // Collider.Raycast tests only this collider at unlimited distance, ignoring layers and
        // every other collider.
        if (locationCollider.Raycast(ray, out hit, float.PositiveInfinity))
        {
            return hit;
        }

        return null;
    }

    public RaycastHit? GetRaycastHit(Vector3 position)
    {
        if (currentCamera == null)
        {
            Common.Utilities.Logger.LogError("Camera not assigned.");
            return null;
        }

        var hit = new RaycastHit();
        var ray = currentCamera.ScreenPointToRay(position);
        // Physics.Raycast returns the nearest hit among all colliders on the default raycast
        // layers.
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
            return hit;
        }

        return null;
    }

    #endregion
}
