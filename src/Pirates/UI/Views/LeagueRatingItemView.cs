/*
 * Base row for league rating tables. It fills the name, archipelago, rating, gems, medal and
 * position from a LeagueRatingItemModel and leaves the avatar to subclasses through SetAvatar.
 * Each row has an open toggle whose state is written back to the model. Because opening changes
 * the row's size, the row re-measures its LayoutElement and reports its Row through
 * CellDimensionChanged. The info button raises ON_INFO_CLICK with the model's Id and IsClan.
 */
namespace Pirates.UI.Views {
    using System;
    using Core;
    using Models;
    using Tacticsoft;
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public abstract class LeagueRatingItemView : BehaviourWithModel<LeagueRatingItemModel>, ITableViewCell, IExtendedTableViewCell {
        [SerializeField]
        private ExtendedTableViewCellDimensionChangedEvent _cellDimensionChanged;

        [SerializeField]
        private ButtonBehaviour _btnInfo;

        [SerializeField]
        private TextOverride _txtName;
        
        [SerializeField]
        private Text _txtArchipelago;
        
        [SerializeField]
        private Text _txtPoints;
        
        [SerializeField]
        private Text _txtGems;
        
        [SerializeField]
        private Toggle _tglOpen;
        
        [SerializeField]
        private Text _txtNumber;
        
        [SerializeField]
        private Text _txtBrownNumber;
        
        [SerializeField]
        private Image _imgMedal;

        private readonly OneListener<int, bool> _onInfoClickListener = new OneListener<int, bool>();

        public event Action<int, bool> ON_INFO_CLICK {
            add => _onInfoClickListener.Add(value);
            remove => _onInfoClickListener.Remove(value);
        }

        public ExtendedTableViewCellDimensionChangedEvent CellDimensionChanged { get { return _cellDimensionChanged; } }
        /// <summary>
        /// Index reported through CellDimensionChanged so the table knows which row changed size.
        /// </summary>
        public int Row { get; set; }

        protected override void OnEnable() {
            base.OnEnable();
            _btnInfo.onClick.AddListener(OnInfoClick);
            _tglOpen.onValueChanged.AddListener(OnOpenedChanged);
        }

        protected override void OnDisable() {
            base.OnDisable();
            _btnInfo.onClick.RemoveAllListeners();
            _tglOpen.onValueChanged.RemoveAllListeners();
        }

        protected abstract void SetAvatar(LeagueRatingItemModel model);

        /// <summary>
        /// Updates minHeight and notifies only when the computed height is positive and differs
        /// from the current value. For example, minHeight 80 and a new height of 120 sets 120 and
        /// invokes with Row, while a height of 0 is ignored.
        /// </summary>
        public void OnRectTransformDimensionsChange() {
            LayoutElement layoutElement = GetComponent<LayoutElement>();
            float height = ExtendedTableView.CalculateLayoutHeight(layoutElement);
            if (layoutElement.minHeight != height && height > 0) {
                layoutElement.minHeight = height;
                CellDimensionChanged.Invoke(Row);
            }
        }

        protected override void OnModelChanged(LeagueRatingItemModel model) {
            SetAvatar(model);
            
            _txtName.text = model.Name;
            _txtArchipelago.text = model.Archipelago;
            _txtPoints.text = global::Utilities.TextsUtilites.GetNumberText(model.Rating);
            // Gems are shown as a plus sign followed by the formatted number.
            _txtGems.text ="+"+ global::Utilities.TextsUtilites.GetNumberText(model.Gems);
            // Listeners are removed while isOn is set, so this programmatic change does not run
            // OnOpenedChanged, which would write back to the model and re-measure. The listener is
            // added again right after.
            _tglOpen.onValueChanged.RemoveAllListeners();
            _tglOpen.isOn = model.IsOpened;
            _tglOpen.onValueChanged.AddListener(OnOpenedChanged);
            
            // The medal image is turned off when the model has no medal.
            _imgMedal.enabled = (null != model.Medal);
            AsyncImageUtils.SetSprite(_imgMedal, model.Medal);
            
            _txtNumber.text = model.Position.ToString();
            _txtBrownNumber.text = model.Position.ToString();
            // Only one of the two position texts is active: the plain number for a selected row or
            // a row with a medal, and the brown number otherwise.
            _txtNumber.gameObject.SetActive(model.IsSelected || (null != model.Medal));
            _txtBrownNumber.gameObject.SetActive(!_txtNumber.gameObject.activeSelf);
        }

        private void OnInfoClick() {
            _onInfoClickListener.SafeInvoke(Model.Id, Model.IsClan);
        }

        /// <summary>
        /// Stores the new state on the model so a later rebind shows the same state, then
        /// re-measures because opening changes the row's height.
        /// </summary>
        private void OnOpenedChanged(bool isOpened) {
            Model.IsOpened = isOpened;
            OnRectTransformDimensionsChange();
        }
    }
}
