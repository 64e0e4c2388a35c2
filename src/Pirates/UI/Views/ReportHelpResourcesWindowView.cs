/*
 * Fills a report window's widgets from a ReportHelpResourcesEntity and turns widget clicks into
 * public events. SetData is a coroutine that pushes top info, rewards, the two player views and
 * arrow visibility in stages. SetRewards lays out reward items in a two-column grid, reusing the
 * reward container's existing children as a pool. Clicks from the buttons and player views are
 * subscribed in OnEnable, removed in OnDisable and relayed through private forwarders to
 * OneListener-backed events. Dispose clears the texts and runs the reward layout with no data,
 * which hides every pooled item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;
using MVC;

namespace Pirates.UI.Views {
  public class ReportHelpResourcesWindowView : BaseWindowView, IDisposable {
    /// <summary>
    /// These are widget references assigned in the Unity inspector. Most accessors null-check their
    /// widget, so a missing reference just disables that part; Preloader and SetRewards do not
    /// check.
    /// </summary>
    [Header("MAIN CONTAINERS")]
    [SerializeField] GameObject _mainContainer;
    [SerializeField] GameObject _bottomContainer;
    [SerializeField] GameObject _preloader;

    [Header("TOP INFO")]
    [SerializeField] Text _winDefeatLabel;
    [SerializeField] ImageOverride _banner;
    [SerializeField] Text _locationLabel;
    [SerializeField] Text _locationValueLabel;
    [SerializeField] Text _coordinatesLabel;
    [SerializeField] Text _coordinatesValueLabel;
    [SerializeField] Button _coordinatesButton;
    [SerializeField] Text _dateLabel;
    [SerializeField] Text _timeLabel;

    [Header("REWARDS")]
    [SerializeField] GameObject _rewardsContainer;
    [SerializeField] GameObject _rewardPrefab;
    [SerializeField] Text _rewardLabel;
    [SerializeField] GameObject _rewardTitle;
    /// <summary>
    /// Pixel sizes for the reward grid: item height, gaps between items, side margin, inset from
    /// the grid top, and a bottom margin that is counted twice into the total height.
    /// </summary>
    [SerializeField] int _rewardHeight;
    [SerializeField] int _rewardXOffset;
    [SerializeField] int _rewardYOffset;
    [SerializeField] int _rewardSideOffset;
    [SerializeField] int _rewardTopOffset;
    [SerializeField] int _rewardBottomOffset;

    [Header("ATTACK / DEFENCE")]
    [SerializeField] ReportPlayerView _leftAttackDefenceContainer;
    [SerializeField] ReportPlayerView _rightAttackDefenceContainer;

    [Header("BOTTOM PANEL")]
    [SerializeField] Button _leftArrow;
    [SerializeField] Button _rightArrow;

    /// <summary>
    /// Each public event stores its handler in a OneListener field. The private forwarders at the
    /// end of the class call Invoke on these fields.
    /// </summary>
    readonly OneListener _onLeftArrow = new OneListener();
    public event Action OnLeftArrowClick {
      add { _onLeftArrow.Add(value); }
      remove { _onLeftArrow.Remove(value); }
    }

    readonly OneListener _onRightArrow = new OneListener();
    public event Action OnRightArrowClick {
      add { _onRightArrow.Add(value); }
      remove { _onRightArrow.Remove(value); }
    }

    readonly OneListener<int> _playerInfoClick = new OneListener<int>();
    public event Action<int> OnPlayerInfoClick {
      add { _playerInfoClick.Add(value); }
      remove { _playerInfoClick.Remove(value); }
    }

    readonly OneListener _onCoordinatesClick = new OneListener();
    public event Action OnCoordinatesClick {
      add { _onCoordinatesClick.Add(value); }
      remove { _onCoordinatesClick.Remove(value); }
    }

    readonly OneListener<int> _playerCoordinatesClick = new OneListener<int>();
    public event Action<int> OnPlayerCoordinatesClick {
      add { _playerCoordinatesClick.Add(value); }
      remove { _playerCoordinatesClick.Remove(value); }
    }

    /// <summary>
    /// Subscriptions are made on every enable and undone in OnDisable, so re-enabling does not
    /// stack duplicate handlers.
    /// </summary>
    protected override void OnEnable() {
      if (_coordinatesButton != null) {
        _coordinatesButton.onClick.AddListener(onCoordinatesClickHandler);
      }
      if (_leftArrow != null) {
        _leftArrow.onClick.AddListener(onLeftArrowClickHandler);
      }
      if (_rightArrow != null) {
        _rightArrow.onClick.AddListener(onRightArrowClickHandler);
      }
      if (_leftAttackDefenceContainer != null) {
        _leftAttackDefenceContainer.OnInfoClick += onInfoClick;
        _leftAttackDefenceContainer.OnCoordinatesClick += onPlayerCoordinatesClick;
      }
      if (_rightAttackDefenceContainer != null) {
        _rightAttackDefenceContainer.OnInfoClick += onInfoClick;
        _rightAttackDefenceContainer.OnCoordinatesClick += onPlayerCoordinatesClick;
      }
      base.OnEnable();
    }

    protected override void OnDisable() {
      if (_coordinatesButton != null) {
        // RemoveAllListeners clears every listener on the button, not only the one added in
        // OnEnable.
        _coordinatesButton.onClick.RemoveAllListeners();
      }
      if (_leftArrow != null) {
        _leftArrow.onClick.RemoveAllListeners();
      }
      if (_rightArrow != null) {
        _rightArrow.onClick.RemoveAllListeners();
      }
      if (_leftAttackDefenceContainer != null) {
        _leftAttackDefenceContainer.OnInfoClick -= onInfoClick;
        _leftAttackDefenceContainer.OnCoordinatesClick -= onPlayerCoordinatesClick;
      }
      if (_rightAttackDefenceContainer != null) {
        _rightAttackDefenceContainer.OnInfoClick -= onInfoClick;
        _rightAttackDefenceContainer.OnCoordinatesClick -= onPlayerCoordinatesClick;
      }
      base.OnDisable();
    }

    /// <summary>
    /// The preloader is shown exactly when the main and bottom containers are hidden. There are no
    /// null checks here, so all three objects must be assigned.
    /// </summary>
    public bool Preloader {
      get { return _preloader.activeSelf; }
      set {
        _mainContainer.SetActive(!value);
        _bottomContainer.SetActive(!value);
        _preloader.SetActive(value);
      }
    }

    /// <summary>
    /// The text accessors from here on share one pattern: the getter returns an empty string and
    /// the setter does nothing when the label is unassigned.
    /// </summary>
    public string WinDefeatText {
      get {
        if (_winDefeatLabel != null) {
          return _winDefeatLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_winDefeatLabel != null) {
          _winDefeatLabel.text = value;
        }
      }
    }

    public AsyncSprite Banner {
      get {
        if (_banner != null) {
          return AsyncImageUtils.GetSprite(_banner);
        }
        return null;
      }
      set {
        if (_banner != null) {
          AsyncImageUtils.SetSprite(_banner, value);
        }
      }
    }

    public string LocationTitleText {
      get {
        if (_locationLabel != null) {
          return _locationLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_locationLabel != null) {
          _locationLabel.text = value;
        }
      }
    }

    public string LocationValueText {
      get {
        if (_locationValueLabel != null) {
          return _locationValueLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_locationValueLabel != null) {
          _locationValueLabel.text = value;
        }
      }
    }

    public string CoordinatesTitleText {
      get {
        if (_coordinatesLabel != null) {
          return _coordinatesLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_coordinatesLabel != null) {
          _coordinatesLabel.text = value;
        }
      }
    }

    public string CoordinatesValueLabel {
      get {
        if (_coordinatesValueLabel != null) {
          return _coordinatesValueLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_coordinatesValueLabel != null) {
          _coordinatesValueLabel.text = value;
        }
      }
    }

    public string DateText {
      get {
        if (_dateLabel != null) {
          return _dateLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_dateLabel != null) {
          _dateLabel.text = value;
        }
      }
    }

    public string TimeText {
      get {
        if (_timeLabel != null) {
          return _timeLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_timeLabel != null) {
          _timeLabel.text = value;
        }
      }
    }

    public string RewardsText {
      get {
        if (_rewardLabel != null) {
          return _rewardLabel.text;
        }
        return string.Empty;
      }
      set {
        if (_rewardLabel != null) {
          _rewardLabel.text = value;
        }
      }
    }

    /// <summary>
    /// Only the reward title object is read and toggled. The reward items container keeps its own
    /// active state.
    /// </summary>
    public bool RewardsContainerEnable {
      get {
        if (_rewardTitle != null) {
          return _rewardTitle.activeSelf;
        }
        return false;
      }
      set {
        if (_rewardTitle != null) {
          _rewardTitle.SetActive(value);
        }
      }
    }

    /// <summary>
    /// This property is set-only. The entity goes straight to the child player view.
    /// </summary>
    public ReportPlayerEntity LeftAttackDefenceData {
      set {
        if (_leftAttackDefenceContainer != null) {
          _leftAttackDefenceContainer.SetData(value);
        }
      }
    }

    public ReportPlayerEntity RightAttackDefenceData {
      set {
        if (_rightAttackDefenceContainer != null) {
          _rightAttackDefenceContainer.SetData(value);
        }
      }
    }

    public bool RightArrowEnable {
      get {
        if (_rightArrow != null) {
          return _rightArrow.gameObject.activeSelf;
        }
        return false;
      }
      set {
        if (_rightArrow != null) {
          _rightArrow.gameObject.SetActive(value);
        }
      }
    }

    public bool LeftArrowEnable {
      get {
        if (_leftArrow != null) {
          return _leftArrow.gameObject.activeSelf;
        }
        return false;
      }
      set {
        if (_leftArrow != null) {
          _leftArrow.gameObject.SetActive(value);
        }
      }
    }

    public bool RightAttackDefenceContainerEnable {
      get {
        if (_rightAttackDefenceContainer != null) {
          return _rightAttackDefenceContainer.gameObject.activeSelf;
        }
        return false;
      }
      set {
        if (_rightAttackDefenceContainer != null) {
          _rightAttackDefenceContainer.gameObject.SetActive(value);
        }
      }
    }

    public bool LeftAttackDefenceContainerEnable {
      get {
        if (_leftAttackDefenceContainer != null) {
          return _leftAttackDefenceContainer.gameObject.activeSelf;
        }
        return false;
      }
      set {
        if (_leftAttackDefenceContainer != null) {
          _leftAttackDefenceContainer.gameObject.SetActive(value);
        }
      }
    }

    /// <summary>
    /// Creates one ReportRewardView per entry, placed in a two-column grid. Existing children of
    /// the container, inactive ones included, are reused in order, and any missing ones are
    /// instantiated from the prefab. A null or empty list hides every existing child, which Dispose
    /// relies on. The value yielded is the pooled list.
    /// </summary>
    public IEnumerator SetRewards(List<ReportRewardEntity> data) {
      ReportRewardView[] children = _rewardsContainer.GetComponentsInChildren<ReportRewardView>(true);
      List<ReportRewardView> list = new List<ReportRewardView>(children);

      // The height is reset here and the new total is applied after the loop.
      SetMinHeight(_rewardsContainer, 0);

      int rewardWidth = 0;
      int rowNumber = 0;
      int columnNumber = 0;
      int halfXOffset = _rewardXOffset >> 1;
      int halfContainerWidth = 0;
      RectTransform transform = _rewardsContainer.GetComponent<RectTransform>();
      if (transform != null) {
        int containerWidth = (int)Math.Abs(transform.rect.width);
        // For example, a 400-wide container with _rewardSideOffset 10 and _rewardXOffset 20 gives
        // halfXOffset 10, rewardWidth ((400 - 20) >> 1) - 10 = 180, and halfContainerWidth 200.
        // Then 10 + 180 + 20 + 180 + 10 fills the width. Without a RectTransform, both widths stay
        // 0.
        rewardWidth = ((containerWidth - _rewardSideOffset * 2) >> 1) - halfXOffset;
        halfContainerWidth = containerWidth >> 1;
      }

      // columnCount is the number of grid rows: the entry count halved and rounded up. For
      // example, 5 entries give 3.
      int remainderOfTheDivision = data != null ? data.Count % 2 : 0;
      int columnCount = data != null ? data.Count / 2 : 0;
      if (remainderOfTheDivision > 0) {
        columnCount += 1;
      }

      // With 3 rows, _rewardHeight 60, _rewardYOffset 10 and _rewardBottomOffset 5, this gives 180
      // + 30 + 10 = 220.
      int totalHeight = _rewardHeight * columnCount + _rewardYOffset * columnCount + _rewardBottomOffset * 2;

      int i;
      int count = data != null ? data.Count : 0;
      for (i = 0; i < count; i += 1) {
        ReportRewardEntity entity = (data != null ? data.ElementAtOrDefault(i) : null);

        // An existing child at index i is reused and disposed before it gets new data. Otherwise a
        // new item is appended, so list index i matches data index i.
        if (list.Count <= i) {
          GameObject requirementItem = Instantiate(_rewardPrefab);
          if (requirementItem != null) {
            ReportRewardView itemResource = requirementItem.GetComponent<ReportRewardView>();
            if (itemResource != null) {
              itemResource.transform.SetParent(_rewardsContainer.transform, false);
              list.Add(itemResource);
            } else {
              Log.Exception(new NullReferenceException("[ReportRewardView][SetResource] Error create prefab"));
            }
          }
        } else {
          list[i].Dispose();
        }

        // A null entry is logged and skipped. Its slot index is still used and keeps a hidden
        // pooled item, so later rewards stay in step with the list.
        if (entity == null) {
          Log.Exception(new NullReferenceException("entity == null"));
          if (i < list.Count) {
            list[i].gameObject.SetActive(false);
          }
          continue;
        }

        // Positions are relative to the container centre. Using the example above, rowNumber 0
        // gives x = 10 - 200 = -190 and rowNumber 1 gives x = 10 + 180 + 20 - 200 = 10. Each
        // further row lowers y by _rewardHeight plus _rewardYOffset.
        int xPosition = _rewardSideOffset + rewardWidth * rowNumber + _rewardXOffset * rowNumber - halfContainerWidth;
        int yPosition = totalHeight - _rewardTopOffset - (_rewardHeight * columnNumber + _rewardYOffset * columnNumber);

        list[i].gameObject.SetActive(true);
        list[i].SetData(data[i]);
        list[i].transform.localPosition = new Vector3(xPosition, yPosition, 0);

        RectTransform childTransform = list[i].GetComponent<RectTransform>();
        if (childTransform != null) {
          childTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rewardWidth);
        }

        // rowNumber is the horizontal slot, 0 or 1, and columnNumber is the row index. After the
        // final item no wrap happens, which does not matter because the loop ends.
        rowNumber += 1;
        if (rowNumber == 2 && i != count - 1) {
          rowNumber = 0;
          columnNumber += 1;
        }
      }

      SetMinHeight(_rewardsContainer, totalHeight);

      // At this point i equals the data count. Only original children at or beyond that index are
      // reset; newly instantiated items all sit below it.
      while (i < children.Length) {
        ReportRewardView view = children[i];
        view.Dispose();
        view.transform.localPosition = Vector3.zero;
        view.gameObject.SetActive(false);
        i += 1;
      }

      yield return list;
    }

    /// <summary>
    /// The data must not be null, since it is read unchecked. Under StartCoroutine, each string
    /// yield spreads the stages over frames. SetRewards yields only at its end, so the grid is
    /// fully built before this coroutine reaches its next yield.
    /// </summary>
    public IEnumerator SetData(ReportHelpResourcesEntity data) {
      WinDefeatText = data.WinDefeatText;
      Banner = data.Banner;
      LocationTitleText = data.LocationTitleText;
      LocationValueText = data.LocationValueText;
      CoordinatesTitleText = data.CoordinatesTitleText;
      CoordinatesValueLabel = data.CoordinatesValueLabel;
      DateText = data.DateText;
      TimeText = data.TimeText;

      yield return "set top info";

      RewardsText = data.RewardsText;
      RewardsContainerEnable = data.RewardsContainerEnable;
      StartCoroutine(SetRewards(data.Rewards));

      yield return "set rewards";

      LeftAttackDefenceContainerEnable = data.LeftAttackDefenceContainerEnable;
      RightAttackDefenceContainerEnable = data.RightAttackDefenceContainerEnable;
      LeftAttackDefenceData = data.LeftAttackDefenceData;
      RightAttackDefenceData = data.RightAttackDefenceData;

      yield return "set attack / defence";

      RightArrowEnable = data.RightArrowEnable;
      LeftArrowEnable = data.LeftArrowEnable;

      yield return "all elements is build";
    }

    public void Dispose() {
      WinDefeatText = string.Empty;
      LocationTitleText = string.Empty;
      LocationValueText = string.Empty;
      CoordinatesTitleText = string.Empty;
      CoordinatesValueLabel = string.Empty;
      DateText = string.Empty;
      TimeText = string.Empty;
      RewardsText = string.Empty;

      // Steps the enumerator to completion synchronously. With no data, every reward child is
      // hidden and reset, and the container height becomes twice _rewardBottomOffset.
      IEnumerator clearRewards = SetRewards(null);
      while (clearRewards.MoveNext()) {
      }
    }

    /// <summary>
    /// The height is written to the LayoutElement's minHeight and to the RectTransform's vertical
    /// size, each only if that component is present.
    /// </summary>
    void SetMinHeight(GameObject container, int height) {
      LayoutElement layout = container.GetComponent<LayoutElement>();
      if (layout != null) {
        layout.minHeight = height;
      }

      RectTransform transform = container.GetComponent<RectTransform>();
      if (transform != null) {
        transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
      }
    }

    /// <summary>
    /// These private forwarders are registered in OnEnable. Each passes its click, and for player
    /// views the int argument, on to the matching public event.
    /// </summary>
    void onCoordinatesClickHandler() {
      _onCoordinatesClick.Invoke();
    }

    void onPlayerCoordinatesClick(int value) {
      _playerCoordinatesClick.Invoke(value);
    }

    void onLeftArrowClickHandler() {
      _onLeftArrow.Invoke();
    }

    void onRightArrowClickHandler() {
      _onRightArrow.Invoke();
    }

    void onInfoClick(int id) {
      _playerInfoClick.Invoke(id);
    }
  }
}
