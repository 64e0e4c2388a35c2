/*
 * Keeps a floating panel over a building and switches it between a product icon, apply/cancel
 * buttons, a progress display and a resource fly label. Assigning Building subscribes to that
 * building's VIEW_UPDATED event. Each view update, enable or button show calls SetPosition, which
 * waits for the end of the frame, moves the panel to the building's centre and sets Height from
 * the model. The Show methods return early on some mix of hidden state, negative _height,
 * selection or an UpgradeComponent on the building, and hide the other modes before showing their
 * own. Two static fields shared by every instance decide whether the apply/cancel animator replays
 * its Show trigger.
 */
using System;
using System.Collections;
using System.Linq;
using Locations.Components;
using UnityEngine;
using Common.Utilities;
using CameraController.Logic;

public class BuildingUIController : ObjectUIController
{
    /// <summary>
    /// buttons[0] acts as the apply button and buttons[1] as the cancel button; the parent of
    /// buttons[0] is the container switched on and off by ShowBuildingButtons and
    /// HideBuildingButtons.
    /// </summary>
    [SerializeField] LocationButton[] buttons;
    [SerializeField] GameObject productIcon;
    [SerializeField] LocationButton productButton;
    [SerializeField] GameObject goldIcon;
    [SerializeField] GameObject woodIcon;
    [SerializeField] Animator _applyCancelButtonAnimator;
    [SerializeField] ResourceFlyingLabel _flyLabel;
    [SerializeField] private Vector3[] _labelPosition;

    /// <summary>
    /// Static, so one value is shared across all instances; while false, every ShowBuildingButtons
    /// call with an animator and a building fires the Show trigger, and clicking cancel sets it
    /// back to false.
    /// </summary>
    private static bool _isPreviousBuildingShopRepeating;
    /// <summary>
    /// Id of the last building whose buttons were shown; if the flag above is true and the same
    /// building shows again, the Show trigger is skipped.
    /// </summary>
    private static int _previousBuildingId;

    /// <summary>
    /// GetComponent returns a Unity object that converts to bool, so this is true only when a
    /// building is set and it carries an UpgradeComponent.
    /// </summary>
    public bool IsBuildingUpgrade
    { get { return building != null && building.gameObject.GetComponent<UpgradeComponent>(); } }
    public bool IsSelected { get { return isSelected; } }
    public Locations.LocationBuilding Building
    {
        get { return building; }
        set
        {
            // The handler is detached from the current building before another is set.
            if (building != null) building.VIEW_UPDATED -= HandleVIEW_UPDATED;
            building = value;
            if (building != null)
            {
                building.VIEW_UPDATED += HandleVIEW_UPDATED;
                SetPosition(building);
            }

            // Runs on every assignment, including null, so the animator is left enabled even after
            // Dispose clears the building.
            if (_applyCancelButtonAnimator)
            {
                _applyCancelButtonAnimator.enabled = true;
            }
        }
    }
    public bool HasProductIcon { get { return productIcon.activeSelf; } }

    public LocationButton ApplyButton()
    {
        return buttons[0];
    }

    /// <summary>
    /// Always true, so UIViewHandler always reaches CameraHeightHandler once the start delay has
    /// passed.
    /// </summary>
    private bool _isUseHeightEffect { get { return true; } }

    private int defaultDepth = 20;
    private int selectedDepth = 21;


    private Locations.LocationBuilding building;

    private bool isSelected;
    private bool showBuilingButton;

    /// <summary>
    /// Non-null while a SetPositionOnEnd coroutine is waiting for the end of the frame;
    /// ShowProductSprites checks it to decide how to show the resource icons.
    /// </summary>
    private Coroutine _setPositionOnEnd;
    private Coroutine _waitAndDo;

    /// <summary>
    /// Time after which LateUpdate starts height handling; Start at Time.time 3.0 gives 4.0, so the
    /// first second after Start is skipped.
    /// </summary>
    private float _startTimer;
    private float _startDelay = 1f;

    private BlinkIcon _coinBlinkIcon;
    private BlinkIcon _woodBlinkIcon;

    protected override void Start()
    {
        base.Start();
        _startTimer = Time.time + _startDelay;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetPosition(building);
    }

    /// <summary>
    /// base.LateUpdate is not called; only UIViewHandler runs, and only after _startTimer.
    /// </summary>
    protected override void LateUpdate()
    {
        if (Time.time > _startTimer)
        {
            UIViewHandler();
        }
    }

    /// <summary>
    /// Lazily fetches and caches the BlinkIcon on goldIcon; Unity's bool conversion refetches it if
    /// the cached component was destroyed.
    /// </summary>
    BlinkIcon CoinBlinkIcon
    {
        get
        {
            if (!_coinBlinkIcon)
            {
                _coinBlinkIcon = goldIcon.GetComponent<BlinkIcon>();
            }
            return _coinBlinkIcon;
        }
    }

    BlinkIcon WoodBlinkIcon
    {
        get
        {
            if (!_woodBlinkIcon)
            {
                _woodBlinkIcon = woodIcon.GetComponent<BlinkIcon>();
            }
            return _woodBlinkIcon;
        }
    }

    #region ProductFunc
    /// <summary>
    /// Refuses to replace the product icon while the building is selected or upgrading, so those
    /// modes keep the panel; otherwise it clears the buttons and any pending button request before
    /// showing the icon and binding its click action.
    /// </summary>
    public void ShowProductIcon(int productID, bool isFull, Action onClickAction = null)
    {
        if (isHiden)
        {
            return;
        }

        if (_height < 0)
        {
            return;
        }
        if (isSelected)
        {
            return;
        }
        if (IsBuildingUpgrade)
        {
            return;
        }

        HideUpgradeUI(true);
        HideBuildingButtons();
        showBuilingButton = false;

        ShowProductSprites(productID, isFull);
        SetProductButtonAction(onClickAction);
    }

    /// <summary>
    /// Three cases: a visible icon without hideImmediatly animates out, hideImmediatly deactivates
    /// at once, and an already hidden icon without the flag is left alone.
    /// </summary>
    public void HideProductIcon(bool hideImmediatly = false)
    {
        if (productButton == null)
        {
            return;
        }
        if (productIcon.activeSelf && !hideImmediatly)
        {
            AnimateShow(productIcon, false, true);
        }
        else if (hideImmediatly)
        {
            productIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Both resource icons are switched off first and then back on, unless a positioning coroutine
    /// is pending and the panel is inactive in the hierarchy; isCoine is fixed to true, so isFull
    /// chooses between starting and stopping the coin blink.
    /// </summary>
    private void ShowProductSprites(int productID, bool isFull)
    {

        if (productIcon == null || productButton == null)
        {
            Common.Utilities.Logger.LogWarningFormat("{0} is null.", "productButton");
            return;
        }
        if (!productIcon.activeSelf)
        {
            AnimateShow(productIcon, true, true);
        }

        bool isCoine = true;
        bool isWood = false; //all others is not set


        goldIcon.gameObject.SetActive(false);
        woodIcon.gameObject.SetActive(false);

        if (_setPositionOnEnd == null)
        {
            goldIcon.gameObject.SetActive(isCoine);
            woodIcon.gameObject.SetActive(isWood);
        }
        else if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            goldIcon.gameObject.SetActive(isCoine);
            woodIcon.gameObject.SetActive(isWood);
        }

        if (isFull)
        {
            if (isCoine)
            {
                if (CoinBlinkIcon)
                {
                    CoinBlinkIcon.StartBlink();
                }
            }
            else
            {
                if (WoodBlinkIcon)
                {
                    WoodBlinkIcon.StartBlink();
                }
            }
        }
        else
        {
            if (isCoine)
            {
                if (CoinBlinkIcon)
                {
                    CoinBlinkIcon.StopBlink();
                }
            }
            else
            {
                if (WoodBlinkIcon)
                {
                    WoodBlinkIcon.StopBlink();
                }
            }
        }

        return;
    }

    /// <summary>
    /// Replaces any earlier click action rather than adding to it; passing null clears it.
    /// </summary>
    private void SetProductButtonAction(Action action)
    {
        if (productButton == null)
        {
            Common.Utilities.Logger.LogWarningFormat("{0} is null.", "productButton");
            return;
        }
        productButton.OnClickButtonAction = action;
    }
    #endregion

    #region CreateFunc
    /// <summary>
    /// Clears the product icon, the buttons and any pending button request, under the same guards
    /// as ShowProductIcon.
    /// </summary>
    public void ShowCreateIcon(string text)
    {
        if (isHiden)
        {
            return;
        }

        if (_height < 0)
        {
            return;
        }
        if (isSelected)
        {
            return;
        }
        if (IsBuildingUpgrade)
        {
            return;
        }

        HideProductIcon();
        HideBuildingButtons();
        showBuilingButton = false;
    }
    #endregion

    #region LiveFunc
    /// <summary>
    /// Progress is the elapsed fraction: totalTime 10 and remainingTime 4 give (10 - 4) / 10 = 0.6.
    /// With a totalTime of 0 the float division yields NaN or infinity instead of throwing.
    /// </summary>
    public override void ShowLiveUI(float totalTime, float remainingTime)
    {
        if (isHiden)
        {
            return;
        }
        if (_height < 0)
        {
            return;
        }

        HideProductIcon();
        HideBuildingButtons();
        showBuilingButton = false;
        ShowProgress((totalTime - remainingTime) / totalTime);
        timeToTunrOffLifeUI = Time.time + timeToShowLifeUI;
    }
    #endregion

    #region Upgrade
    /// <summary>
    /// Unlike ShowLiveUI, this ignores isHiden and only checks _height; progress uses the same
    /// elapsed fraction.
    /// </summary>
    public override void ShowUpgradeUI(float totalTime, float remainingTime, Sprite sprite = null)
    {
        if (_height < 0)
        {
            return;
        }

        HideProductIcon();
        float progress = (totalTime - remainingTime) / totalTime;
        ShowProgress(progress);
    }

    public void HideUpgradeUI(bool immediately)
    {

    }

    #endregion
    public void ShowHealth(float value)
    {
        ShowProgress(value);
    }

    /// <summary>
    /// isSelected is set even when ShowNameAndLevel returns early, and while it is true
    /// ShowProductIcon and ShowCreateIcon do nothing.
    /// </summary>
    public void SelectBuilding()
    {
        isSelected = true;
        ShowNameAndLevel();
    }
    public void UnSelectBuilding()
    {
        isSelected = false;
        HideNameAndLevel();
    }

    public void ShowNameAndLevel()
    {
        if (isHiden)
        {
            return;
        }

        if (_height < 0)
        {
            return;
        }
        HideProductIcon();

        HideBuildingButtons();
        showBuilingButton = false;
    }
    public void HideNameAndLevel()
    {

    }

    /// <summary>
    /// When _height is negative the request is stored in showBuilingButton, and HandleVIEW_UPDATED
    /// calls this method again on the next view update. Only the container of buttons[0] is
    /// reactivated here, not the individual buttons.
    /// </summary>
    public void ShowBuildingButtons()
    {
        if (isHiden)
        {
            return;
        }

        if (buttons == null || buttons.Length == 0)
        {
            return;
        }
        if (_height < 0)
        {
            showBuilingButton = true;
            return;
        }
        if (IsBuildingUpgrade)
        {
            return;
        }

        HideUpgradeUI(true);
        HideNameAndLevel();
        HideProductIcon();

        if (buttons[0] != null && buttons[0].gameObject.transform.parent != null)
        {
            buttons[0].gameObject.transform.parent.gameObject.SetActive(true);
        }

        // The Show trigger fires unless the shared flag is set and this is the same building as
        // last time.
        if (_applyCancelButtonAnimator && building != null)
        {
            if (!_isPreviousBuildingShopRepeating || building.BuildingId !=_previousBuildingId)
            {
                _applyCancelButtonAnimator.enabled = true;
                _applyCancelButtonAnimator.SetTrigger("Show");
            }
        }

        if (building != null)
        {
            _previousBuildingId = building.BuildingId;
        }

        CameraController.Logic.CameraController currentCamController;
        // Positioning needs a building, its Location and a current camera controller; if any is
        // missing the method logs and stops without moving the panel.
        if (building == null || building.Location == null || (currentCamController = building.Location.CurrentCameraController) == null)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "building or current location not set");
            return;
        }

        SetPosition(building);
    }
    /// <summary>
    /// Forces the panel object itself active before hiding the buttons, so hiding the buttons never
    /// leaves the whole panel disabled; null entries are skipped.
    /// </summary>
    public void HideBuildingButtons()
    {
        gameObject.SetActive(true);
        if (buttons == null || buttons.Length == 0)
        {
            return;
        }

        foreach (var button in buttons.Where((button) => button != null))
        {
            button.gameObject.SetActive(false);
        }

        if (buttons[0] != null && buttons[0].gameObject.transform.parent != null)
        {
            buttons[0].gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    public void InitApplyButton(Action action)
    {
        if (buttons == null || buttons.Length == 0 || buttons[0] == null)
        {
            return;
        }

        buttons[0].OnClickButtonAction = action;
    }

    /// <summary>
    /// The caller's action is assigned first and the flag reset is appended, so the reset runs
    /// after it; with a null action the reset handler is still attached.
    /// </summary>
    public void InitCancelButton(Action action)
    {
        if (buttons == null || buttons.Length < 2 || buttons[1] == null)
        {
            return;
        }

        buttons[1].OnClickButtonAction = action;
        buttons[1].OnClickButtonAction += () =>
        {
            _isPreviousBuildingShopRepeating = false;
        };
    }

    public void EnableApplyButton(bool enable)
    {
        if (buttons == null || buttons.Length == 0 || buttons[0] == null)
        {
            return;
        }

        buttons[0].Enable = enable;
    }

    /// <summary>
    /// Forwards the quantity to the label's effect and only logs when no label is assigned.
    /// </summary>
    public void ShowResourceFlyLabel(float quatityGoods)
    {
        if (!_flyLabel)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_flyLabel is null");
            return;
        }
        _flyLabel.StartEffect(quatityGoods);
    }

    #region for setup 
    public override void HideAllControlls()
    {
        base.HideAllControlls();
    }

    /// <summary>
    /// Sets every non-null wrapper to the same active state after logging the value.
    /// </summary>
    void SetActiveWrappers(bool active)
    {
        UnityEngine.Debug.LogFormat("<color=olive><size=15><b>SetActiveWrappers{0}</b></size></color>", active);

        if (_controllsWrapper == null)
        {
            return;
        }

        foreach (var gameObject in _controllsWrapper)
        {
            if (gameObject == null)
            {
                continue;
            }

            gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Toggles each active wrapper off and on to re-run its disable and enable callbacks; inactive
    /// wrappers are left inactive.
    /// </summary>
    void RestartObj()
    {
        if (_controllsWrapper == null)
        {
            return;
        }

        foreach (var gameObject in _controllsWrapper)
        {
            if (gameObject == null)
            {
                continue;
            }

            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
        }
    }

    #endregion

    private void UIViewHandler()
    {
        if (!_isUseHeightEffect)
        {
            return;
        }

        CameraHeightHandler();
    }

    /// <summary>
    /// Index 3 of _controllsWrapper is the element moved here, so the array must hold at least four
    /// entries or the call only logs.
    /// </summary>
    private void SetNameAndLevelHeight(Vector3 pos)
    {
        if (_controllsWrapper != null && _controllsWrapper.Length > 3)
        {
            _controllsWrapper[3].transform.localPosition = pos;
        }
        else
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data not valid");
        }
    }

    #region position set
    private void HandleVIEW_UPDATED(Locations.LocationObject obj)
    {
        // A null sender is ignored, and any pending button request stays stored.
        if (obj == null) return;

        SetPosition(obj);

        if (showBuilingButton)
        {
            ShowBuildingButtons();
            showBuilingButton = false;
        }
    }

    private void SetPosition(Locations.LocationObject obj)
    {
        // StartCoroutine cannot run on an inactive object, so positioning requests made while
        // inactive are dropped; OnEnable calls SetPosition again.
        if (gameObject.activeSelf && gameObject.activeInHierarchy) //parent must be attached
        {
            // Stopping every coroutine on this behaviour means only the latest positioning request
            // finishes.
            StopAllCoroutines();
            _setPositionOnEnd = StartCoroutine(SetPositionOnEnd(obj));
        }
    }

    IEnumerator SetPositionOnEnd(Locations.LocationObject obj)
    {
        // Waiting for the end of the frame lets the building's transform and view settle before
        // their positions are read.
        yield return new WaitForEndOfFrame();

        Locations.LocationBuilding tempBuilding = obj as Locations.LocationBuilding;
        // Non-building objects only clear the pending marker and leave the panel where it is.
        if (tempBuilding == null)
        {
            _setPositionOnEnd = null;
            yield break;
        }

        gameObject.SetActive(true);
        // Detaching first makes the position below a world position; only x and z are copied, so a
        // centre of (5, 0, 8) with the panel at y 12 gives (5, 12, 8).
        transform.parent = null;
        Vector3 temp = transform.position;

        temp.x = tempBuilding.PositionCenter.x;
        temp.z = tempBuilding.PositionCenter.z;

        transform.position = temp;
        // worldPositionStays true keeps that world position while the panel becomes a child of the
        // building.
        transform.SetParent(tempBuilding.transform, true);

        if (obj.LocationObjecView)
        {
            // Height is the model's height plus the view's world y, so a height of 3 on a view at
            // y 0.5 gives 3.5.
            Height = obj.LocationObjecView.ModelHeight + obj.LocationObjecView.transform.position.y;
        }

        _setPositionOnEnd = null;
        yield break;
    }
    #endregion

    /// <summary>
    /// Setting Building to null unsubscribes from VIEW_UPDATED, so the old building no longer moves
    /// this panel; UnSelectBuilding clears isSelected before the controls are hidden and base
    /// cleanup runs.
    /// </summary>
    public override void Dispose()
    {
        gameObject.SetActive(false);

        Building = null;
        UnSelectBuilding();
        HideAllControlls();
        base.Dispose();
    }
}
