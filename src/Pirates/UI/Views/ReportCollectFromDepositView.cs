/*
 * Fills a report window from a CollectFromDepositEntity and relays its button clicks. SetData runs
 * as a coroutine that copies the entity section by section into null-guarded properties, each of
 * which writes straight to a serialized label, image or game object. It also starts SetRewards and
 * SetUnitsData, which reuse the container's existing children by index, create extra ones from a
 * prefab, place each at a computed local position and then size the container through
 * SetMinHeight. OnEnable wires clicks to private handlers that forward to OneListener-backed
 * events, and OnDisable unwires them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Constants;
using Pirates.UI.Entity;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Debug = MVC.Log;

namespace Pirates.UI.Views
{
    public class ReportCollectFromDepositView : BaseWindowView, IDisposable
    {
        /// <summary>
        /// The public events store handlers in the readonly OneListener fields below instead of in
        /// a delegate field, so add and remove go through OneListener.Add and Remove. The click
        /// handlers at the end of the class invoke them.
        /// </summary>
        public event Action OnCoordinatesClick
        {
            add { this._onCoordinatesClick.Add(value); }
            remove { this._onCoordinatesClick.Remove(value); }
        }

        public event Action OnLeftArrowClick
        {
            add { this._onLeftArrow.Add(value); }
            remove { this._onLeftArrow.Remove(value); }
        }

        public event Action OnRightArrowClick
        {
            add { this._onRightArrow.Add(value); }
            remove { this._onRightArrow.Remove(value); }
        }

        public event Action OnFullReportClick
        {
            add { this._onFullReportClick.Add(value); }
            remove { this._onFullReportClick.Remove(value); }
        }

        public event Action<int> OnHeroAvatarClick
        {
            add { this._heroAvatarClick.Add(value); }
            remove { this._heroAvatarClick.Remove(value); }
        }

        // MAIN CONTAINERS
        [SerializeField]
        [Header("MAIN CONTAINERS")]
        private GameObject _mainContainer;

        /// <summary>
        /// Preloader toggles these two and _mainContainer without null checks, so all three must be
        /// assigned in the inspector before Preloader is used.
        /// </summary>
        [SerializeField] private GameObject _bottomContainer;
        [SerializeField] private GameObject _preloader;

        // TOP INFO
        [SerializeField]
        [Header("TOP INFO")]
        private Text _winDefeatLabel;

        [SerializeField] private ImageOverride _banner;
        [SerializeField] private Text _locationLabel;
        [SerializeField] private Text _locationValueLabel;
        [SerializeField] private Text _coordinatesLabel;
        [SerializeField] private Text _coordinatesValueLabel;
        [SerializeField] private Button _coordinatesButton;
        [SerializeField] private Text _dateLabel;
        [SerializeField] private Text _timeLabel;

        // REWARDS
        [SerializeField]
        [Header("REWARDS")]
        private GameObject _rewardsContainer;

        [SerializeField] private GameObject _rewardPrefab;
        [SerializeField] private Text _rewardLabel;
        [SerializeField] private GameObject _rewardTitle;

        /// <summary>
        /// Reward grid metrics in local units: item height, horizontal and vertical gaps, left
        /// margin, top inset and bottom margin. SetRewards combines them into item positions and
        /// the container height.
        /// </summary>
        [SerializeField] private int _rewardHeight;
        [SerializeField] private int _rewardXOffset;
        [SerializeField] private int _rewardYOffset;
        [SerializeField] private int _rewardSideOffset;
        [SerializeField] private int _rewardTopOffset;
        [SerializeField] private int _rewardBottomOffset;

        // HERO CONTAINER
        [SerializeField]
        [Header("HERO CONTAINER")]
        private ReportHeroView _hero;

        // TROOPS CONTAINER
        [SerializeField]
        [Header("TROOPS CONTAINER")]
        private Text _troopsLostLabel;

        [SerializeField] private Text _troopsLostDescriptionLabel;
        [SerializeField] private Text _noTroopsLostLabel;
        [SerializeField] private GameObject _troopsLostContainer;
        [SerializeField] private GameObject _noTroopsLostContainer;
        [SerializeField] private GameObject _lostUnitsContainer;
        [SerializeField] private GameObject _lostUnitPrefab;
        /// <summary>
        /// Items per row in the lost-troops grid. SetUnitsData divides by it, so a value of 0
        /// throws DivideByZeroException there. It also sets how short rows are centred.
        /// </summary>
        [SerializeField] private int _troopsInRow = 3;
        [SerializeField] private int _troopsWidth;
        [SerializeField] private int _troopsHeight;
        [SerializeField] private int _troopsYPosition;
        [SerializeField] private int _troopsOffset;
        [SerializeField] private int _troopsBottomOffset;

        // BOTTOM PANEL
        [SerializeField]
        [Header("BOTTOM PANEL")]
        private Button _leftArrow;

        [SerializeField] private Button _rightArrow;
        [SerializeField] private Button _fullReportButton;
        [SerializeField] private Text _fullReportButtonText;

        #region Listeners

        /// <summary>
        /// Created at construction, so subscribers can attach before the object is enabled; the
        /// button wiring in OnEnable only routes clicks into these.
        /// </summary>
        private readonly OneListener _onCoordinatesClick = new OneListener();
        private readonly OneListener _onLeftArrow = new OneListener();
        private readonly OneListener _onRightArrow = new OneListener();
        private readonly OneListener _onFullReportClick = new OneListener();
        private readonly OneListener<int> _heroAvatarClick = new OneListener<int>();

        #endregion


        #region Unity methods

        /// <summary>
        /// Subscribes to each assigned button and to the hero view on every enable. Skipping an
        /// unassigned reference lets a layout leave out any of these controls.
        /// </summary>
        protected override void OnEnable()
        {
            if (this._coordinatesButton != null)
            {
                this._coordinatesButton.onClick.AddListener(onCoordinatesClickHandler);
            }

            if (this._leftArrow != null)
            {
                this._leftArrow.onClick.AddListener(OnLeftArrowClickHandler);
            }

            if (this._rightArrow != null)
            {
                this._rightArrow.onClick.AddListener(OnRightArrowClickHandler);
            }

            if (this._fullReportButton != null)
            {
                this._fullReportButton.onClick.AddListener(OnFullReportClickHandler);
            }

            if (this._hero != null)
            {
                this._hero.OnAvatarClick += HeroOnAvatarClick;
            }

            base.OnEnable();
        }

        /// <summary>
        /// RemoveAllListeners clears every runtime listener on these buttons, including ones added
        /// by other code, while persistent listeners set in the inspector stay. The hero event is
        /// removed by delegate to match the += in OnEnable, so repeated enable and disable cycles
        /// do not stack handlers.
        /// </summary>
        protected override void OnDisable()
        {
            if (this._coordinatesButton != null)
            {
                this._coordinatesButton.onClick.RemoveAllListeners();
            }

            if (this._leftArrow != null)
            {
                this._leftArrow.onClick.RemoveAllListeners();
            }

            if (this._rightArrow != null)
            {
                this._rightArrow.onClick.RemoveAllListeners();
            }

            if (this._fullReportButton != null)
            {
                this._fullReportButton.onClick.RemoveAllListeners();
            }

            if (this._hero != null)
            {
                this._hero.OnAvatarClick -= HeroOnAvatarClick;
            }

            base.OnDisable();
        }

        #endregion


        #region Public methods

        /// <summary>
        /// The getter reports only the preloader's own active flag. Setting true shows the
        /// preloader and hides both the main and bottom containers; setting false does the reverse,
        /// so each call leaves exactly one side showing.
        /// </summary>
        public bool Preloader
        {
            get { return this._preloader.activeSelf; }
            set
            {
                this._mainContainer.SetActive(!value);
                this._bottomContainer.SetActive(!value);
                this._preloader.SetActive(value);
            }
        }

        // TOP INFO

        public string WinDefeatText
        {
            // Like every text property below, the getter returns an empty string and the setter
            // does nothing when the label is unassigned. This lets SetData fill a layout that
            // lacks some labels.
            get { return this._winDefeatLabel != null ? this._winDefeatLabel.text : string.Empty; }
            set
            {
                if (this._winDefeatLabel != null)
                {
                    this._winDefeatLabel.text = value;
                }
            }
        }

        public AsyncSprite Banner
        {
            // Reading and writing go through AsyncImageUtils on the ImageOverride. With no image
            // assigned, the getter returns null and assignments are dropped.
            get { return this._banner != null ? AsyncImageUtils.GetSprite(this._banner) : null; }
            set
            {
                if (this._banner != null)
                {
                    AsyncImageUtils.SetSprite(this._banner, value);
                }
            }
        }

        public string LocationTitleText
        {
            get { return this._locationLabel != null ? this._locationLabel.text : string.Empty; }
            set
            {
                if (this._locationLabel != null)
                {
                    this._locationLabel.text = value;
                }
            }
        }

        public string LocationValueText
        {
            get { return this._locationValueLabel != null ? this._locationValueLabel.text : string.Empty; }
            set
            {
                if (this._locationValueLabel != null)
                {
                    this._locationValueLabel.text = value;
                }
            }
        }

        public string CoordinatesTitleText
        {
            get { return this._coordinatesLabel != null ? this._coordinatesLabel.text : string.Empty; }
            set
            {
                if (this._coordinatesLabel != null)
                {
                    this._coordinatesLabel.text = value;
                }
            }
        }

        public string CoordinatesValueLabel
        {
            get { return this._coordinatesValueLabel != null ? this._coordinatesValueLabel.text : string.Empty; }
            set
            {
                if (this._coordinatesValueLabel != null)
                {
                    this._coordinatesValueLabel.text = value;
                }
            }
        }

        public string DateText
        {
            get { return this._dateLabel != null ? this._dateLabel.text : string.Empty; }
            set
            {
                if (this._dateLabel != null)
                {
                    this._dateLabel.text = value;
                }
            }
        }

        public string TimeText
        {
            get { return this._timeLabel != null ? this._timeLabel.text : string.Empty; }
            set
            {
                if (this._timeLabel != null)
                {
                    this._timeLabel.text = value;
                }
            }
        }

        // REWARDS

        public string RewardsText
        {
            set
            {
                if (this._rewardLabel != null)
                {
                    this._rewardLabel.text = value;
                }
            }
            get { return this._rewardLabel != null ? this._rewardLabel.text : string.Empty; }
        }

        /// <summary>
        /// Switches only the reward title object; the rewards container and its items are left as
        /// they are and are handled by SetRewards.
        /// </summary>
        public bool RewardsContainerEnable
        {
            get { return this._rewardTitle != null && this._rewardTitle.activeSelf; }
            set
            {
                if (this._rewardTitle != null)
                {
                    this._rewardTitle.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Write-only: passes the entity to the hero view's SetData, which does the rendering.
        /// </summary>
        public ReportHeroEntity HeroData
        {
            set
            {
                if (this._hero != null)
                {
                    this._hero.SetData(value);
                }
            }
        }

        // TROOPS CONTAINER
        public string TroopsLostText
        {
            get { return this._troopsLostLabel != null ? this._troopsLostLabel.text : string.Empty; }
            set
            {
                if (this._troopsLostLabel != null)
                {
                    this._troopsLostLabel.text = value;
                }
            }
        }

        public string TroopsLostDescription
        {
            get
            {
                return this._troopsLostDescriptionLabel != null ? this._troopsLostDescriptionLabel.text : string.Empty;
            }
            set
            {
                if (this._troopsLostDescriptionLabel != null)
                {
                    this._troopsLostDescriptionLabel.text = value;
                }
            }
        }

        public string NoTroopsLostText
        {
            get { return this._noTroopsLostLabel != null ? this._noTroopsLostLabel.text : string.Empty; }
            set
            {
                if (this._noTroopsLostLabel != null)
                {
                    this._noTroopsLostLabel.text = value;
                }
            }
        }

        /// <summary>
        /// This flag and NoTroopsLostContainerEnable are independent. SetData assigns both from the
        /// entity, so the entity decides whether one, both or neither shows.
        /// </summary>
        public bool TroopsLostContainerEnable
        {
            get { return this._troopsLostContainer != null && this._troopsLostContainer.activeSelf; }
            set
            {
                if (this._troopsLostContainer != null)
                {
                    this._troopsLostContainer.SetActive(value);
                }
            }
        }

        public bool NoTroopsLostContainerEnable
        {
            get { return this._noTroopsLostContainer != null && this._noTroopsLostContainer.activeSelf; }
            set
            {
                if (this._noTroopsLostContainer != null)
                {
                    this._noTroopsLostContainer.SetActive(value);
                }
            }
        }

        // BOTTOM PANEL
        public string FullReportButtonText
        {
            set
            {
                if (this._fullReportButtonText != null)
                {
                    this._fullReportButtonText.text = value;
                }
            }

            get { return this._fullReportButtonText != null ? this._fullReportButtonText.text : string.Empty; }
        }

        /// <summary>
        /// Hides or shows the whole button object, which also stops it from receiving clicks while
        /// hidden.
        /// </summary>
        public bool FullReportButtonEnable
        {
            set
            {
                if (this._fullReportButton != null)
                {
                    this._fullReportButton.gameObject.SetActive(value);
                }
            }
            get { return this._fullReportButton != null && this._fullReportButton.gameObject.activeSelf; }
        }

        public bool RightArrowEnable
        {
            get { return this._rightArrow != null && this._rightArrow.gameObject.activeSelf; }
            set
            {
                if (this._rightArrow != null)
                {
                    this._rightArrow.gameObject.SetActive(value);
                }
            }
        }

        public bool LeftArrowEnable
        {
            get { return this._leftArrow != null && this._leftArrow.gameObject.activeSelf; }
            set
            {
                if (this._leftArrow != null)
                {
                    this._leftArrow.gameObject.SetActive(value);
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Lays out rewards in a two-column grid inside _rewardsContainer and returns the list of
        /// views used. Views already under the container are reused by index, and missing ones are
        /// created from _rewardPrefab. Here rowNumber is the position within a row (0 or 1) and
        /// columnNumber is the row index. All the work runs synchronously when the coroutine is
        /// started, up to its single final yield.
        /// </summary>
        public IEnumerator SetRewards(List<ReportRewardEntity> data)
        {
            // Passing true includes inactive views, so views hidden by an earlier call are found
            // and reused rather than duplicated.
            var existingViews = this._rewardsContainer.GetComponentsInChildren<ReportRewardView>(true);
            var children = new List<ReportRewardView>(existingViews);
            this.SetMinHeight(this._rewardsContainer, 0);
            var rewardWidth = 0;
            var rowNumber = 0;
            var columnNumber = 0;
            var halfXOffset = _rewardXOffset >> 1;
            var halfContainerWidth = 0;
            var rectTransform = this._rewardsContainer.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                var containerWidth = (int) Math.Abs(rectTransform.rect.width);
                // Each item gets half the width left after both side margins, less half the gap.
                // For example, container 600, side offset 20 and X offset 10 give halfXOffset 5,
                // rewardWidth (560 >> 1) - 5 = 275 and halfContainerWidth 300. With no
                // RectTransform, both widths stay 0.
                rewardWidth = ((containerWidth - _rewardSideOffset * 2) >> 1) - halfXOffset;
                halfContainerWidth = containerWidth >> 1;
            }

            // The row count is the item count divided by two, rounded up: 5 rewards give 2
            // remainder 1, so 3 rows. A null list throws here at data.Count.
            var remainderOfTheDivision = data.Count % 2;
            var columnCount = data.Count / 2;
            if (remainderOfTheDivision > 0)
            {
                columnCount++;
            }

            // The height covers every row plus its vertical gap, plus two bottom margins. For
            // example, 3 rows with height 80, Y offset 10 and bottom offset 15 give 240 + 30 + 30
            // = 300.
            var totalHeight = (_rewardHeight * columnCount) + (_rewardYOffset * columnCount) + (_rewardBottomOffset * 2);
            var i = 0;
            var count = data == null ? 0 : data.Count;
            for (; i < count; i++)
            {
                var entity = data == null ? null : data.ElementAtOrDefault(i);

                if (children.Count <= i)
                {
                    var requirementItem = Instantiate(this._rewardPrefab);
                    if (requirementItem != null)
                    {
                        var itemResource = requirementItem.GetComponent<ReportRewardView>();
                        if (itemResource != null)
                        {
                            itemResource.transform.SetParent(this._rewardsContainer.transform, false);
                            children.Add(itemResource);
                        }
                        else
                        {
                            Debug.Exception(new NullReferenceException("[ReportRewardView][SetResource] Error create prefab"));
                        }
                    }
                }
                else
                {
                    // A reused view is disposed before it receives new data in this pass.
                    children[i].Dispose();
                }

                if (entity == null)
                {
                    // A null entry is logged and skipped, but its index is still consumed and its
                    // slot keeps a hidden view, so later rewards stay in step with children.
                    Debug.Exception(new NullReferenceException("entity == null"));
                    if (i < children.Count)
                        children[i].gameObject.SetActive(false);
                    continue;
                }

                // X is measured from the container centre. With the numbers above, item 0 of a row
                // sits at 20 - 300 = -280 and item 1 at 20 + 275 + 10 - 300 = 5.
                var posX = _rewardSideOffset + (rewardWidth * rowNumber) + (_rewardXOffset * rowNumber) -
                           halfContainerWidth;
                // Y counts down from the total height. With total 300, top offset 20, height 80
                // and Y offset 10, the second row (columnNumber 1) sits at 300 - 20 - 90 = 190.
                var posY = totalHeight - _rewardTopOffset - ((_rewardHeight * columnNumber) + (_rewardYOffset * columnNumber));
                children[i].gameObject.SetActive(true);
                children[i].SetData(data[i]);
                children[i].transform.localPosition = new Vector3(posX, posY, 0f);
                var childTransform = children[i].GetComponent<RectTransform>();
                if (childTransform != null)
                {
                    childTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rewardWidth);
                }
                rowNumber++;

                // Starts a new row after every second item; the check on the last index keeps the
                // counters from advancing once the final item is placed.
                if (rowNumber == 2 && i != count - 1)
                {
                    rowNumber = 0;
                    columnNumber++;
                }
            }

            // The container was zeroed at the start and gets its final height only after all items
            // are placed.
            this.SetMinHeight(this._rewardsContainer, totalHeight);

            // i equals count here; every pre-existing view past the list is cleared, recentred and
            // hidden. Newly created views are never in existingViews.
            while (i < existingViews.Length)
            {
                var view = existingViews[i];
                view.Dispose();
                view.transform.localPosition = Vector3.zero;
                view.gameObject.SetActive(false);
                i++;
            }

            // The list is the coroutine's only yielded value. Under StartCoroutine, Unity treats
            // it as a one-frame wait, and SetData does not read it.
            yield return children;
        }

        /// <summary>
        /// Lays out lost units in rows of _troopsInRow, centred horizontally in
        /// _lostUnitsContainer. It reuses and creates ReportUnitView children the same way
        /// SetRewards does.
        /// </summary>
        private IEnumerator SetUnitsData(List<ReportUnitEntity> data)
        {
            var existingViews = this._lostUnitsContainer.GetComponentsInChildren<ReportUnitView>(true);
            var children = new List<ReportUnitView>(existingViews);
            SetMinHeight(this._lostUnitsContainer, 0);
            var i = 0;
            var rowNumber = 0;
            var columnNumber = 0;
            // For example, with 3 per row, width 100 and offset 10: rowWidth is 300 + 20 = 320,
            // startXOffset is 50 (half a cell) and offsetX is 160. Cells in a full row are then
            // centred at -110, 0 and 110.
            var rowWidth = (_troopsWidth * _troopsInRow) + (_troopsOffset * (_troopsInRow - 1));
            var startXOffset = _troopsWidth >> 1;
            var offsetX = rowWidth >> 1;
            var notEnoughItemsOffset = 0;
            // The row count is count / _troopsInRow rounded up; a null list throws here at
            // data.Count.
            var remainderOfTheDivision = data.Count % this._troopsInRow;
            var columnCount = data.Count / this._troopsInRow;
            if (remainderOfTheDivision > 0)
            {
                columnCount++;
            }

            // The height is the absolute start Y less half a cell width, plus one cell height and
            // offset per row, plus the bottom margin.
            var totalHeight = Math.Abs(_troopsYPosition) - startXOffset +
                              ((_troopsHeight * columnCount) + (_troopsOffset * columnCount)) + _troopsBottomOffset;

            var count = data == null ? 0 : data.Count;

            // A short single row is shifted right by half the width of its empty cells so it stays
            // centred. With the metrics above, one unit gets (200 + 20) >> 1 = 110 and lands at 50
            // + 110 - 160 = 0; two units get 55 and land at -55 and 55.
            if (count < _troopsInRow)
            {
                var notEnoughItems = _troopsInRow - count;
                notEnoughItemsOffset = ((_troopsWidth * notEnoughItems) + (_troopsOffset * notEnoughItems)) >> 1;
            }

            for (; i < count; i++)
            {
                if (children.Count <= i)
                {
                    var instance = Instantiate(this._lostUnitPrefab);
                    if (instance != null)
                    {
                        var view = instance.GetComponent<ReportUnitView>();
                        if (view != null)
                        {
                            view.transform.SetParent(this._lostUnitsContainer.transform, false);
                            children.Add(view);
                        }
                        else
                        {
                            Debug.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    children[i].Dispose();
                }

                var posX = startXOffset + notEnoughItemsOffset + (_troopsWidth * rowNumber) +
                           (this._troopsOffset * rowNumber) - offsetX;
                // Rows step downward from _troopsYPosition by one cell height plus offset each.
                var posY = _troopsYPosition - ((_troopsHeight * columnNumber) + (this._troopsOffset * columnNumber));
                children[i].gameObject.SetActive(true);
                children[i].SetData(data[i]);
                children[i].transform.localPosition = new Vector3(posX, posY, 0f);
                children[i].gameObject.SetActive(true);
                rowNumber++;

                // Wraps to the next row after _troopsInRow items unless this was the last item.
                if (rowNumber == _troopsInRow && i != count - 1)
                {
                    rowNumber = 0;
                    columnNumber++;
                }
            }

            SetMinHeight(this._lostUnitsContainer, totalHeight);

            // i now equals count. Pooled views past it are disposed, moved to the origin and
            // hidden, so units from an earlier report do not show.
            while (i < existingViews.Length)
            {
                var view = existingViews[i];
                view.Dispose();
                view.transform.localPosition = Vector3.zero;
                view.gameObject.SetActive(false);
                i++;
            }

            yield return children;
        }

        /// <summary>
        /// Must be run as a coroutine or enumerated; calling it alone changes nothing. Under
        /// StartCoroutine, each string yield is a one-frame pause, so the window fills in stages:
        /// top info, rewards, hero, troops, then the bottom panel. The nested layout coroutines do
        /// their placement as soon as they start, so rewards and units are positioned before the
        /// next stage. Null data throws at the first line.
        /// </summary>
        public IEnumerator SetData(CollectFromDepositEntity data)
        {
            this.WinDefeatText = data.WinDefeatText;
            this.Banner = data.Banner;
            this.LocationTitleText = data.LocationTitleText;
            this.LocationValueText = data.LocationValueText;
            this.CoordinatesTitleText = data.CoordinatesTitleText;
            this.CoordinatesValueLabel = data.CoordinatesValueLabel;
            this.DateText = data.DateText;
            this.TimeText = data.TimeText;

            yield return "set top info";

            this.RewardsText = data.RewardsText;
            this.RewardsContainerEnable = data.RewardsContainerEnable;
            StartCoroutine(this.SetRewards(data.Rewards));

            yield return "set rewards";

            this.HeroData = data.Hero;

            yield return "set hero";

            this.TroopsLostText = data.TroopsLostText;
            this.TroopsLostDescription = data.TroopsLostDescription;
            this.NoTroopsLostText = data.NoTroopsLostText;
            this.TroopsLostContainerEnable = data.TroopsLostContainerEnable;
            this.NoTroopsLostContainerEnable = data.NoTroopsLostContainerEnable;
            StartCoroutine(this.SetUnitsData(data.Units));

            yield return "set units";

            this.FullReportButtonText = data.FullReportButtonText;
            this.FullReportButtonEnable = data.FullReportButtonEnable;
            this.RightArrowEnable = data.RightArrowEnable;
            this.LeftArrowEnable = data.LeftArrowEnable;

            // The strings only label the stages; nothing in this class reads them.
            yield return "all elements is build";
        }

        /// <summary>
        /// Empty: the view frees nothing here, and listener cleanup happens in OnDisable.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Writes the height both to a LayoutElement minimum, which a parent layout group reads,
        /// and to the RectTransform's vertical size with its current anchors. Either component may
        /// be absent, and that write is then skipped.
        /// </summary>
        private void SetMinHeight(GameObject container, int height)
        {
            var layoutElement = container.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.minHeight = height;
            }

            var rectTransform = container.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
        }

        /// <summary>
        /// Each handler forwards a Unity button click to its OneListener, which calls the
        /// subscribers of the matching public event.
        /// </summary>
        private void onCoordinatesClickHandler()
        {
            this._onCoordinatesClick.Invoke();
        }

        private void OnLeftArrowClickHandler()
        {
            this._onLeftArrow.Invoke();
        }

        private void OnRightArrowClickHandler()
        {
            this._onRightArrow.Invoke();
        }

        private void OnFullReportClickHandler()
        {
            this._onFullReportClick.Invoke();
        }

        /// <summary>
        /// Relays the id passed by the hero view's avatar event to OnHeroAvatarClick subscribers.
        /// </summary>
        private void HeroOnAvatarClick(int ownerId)
        {
            this._heroAvatarClick.Invoke(ownerId);
        }

        #endregion
    }
}
