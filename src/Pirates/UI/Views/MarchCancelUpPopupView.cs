/*
 * Popup for a march that offers an item to speed it up: it shows the march's remaining time and
 * progress plus the item's icon, description, owned count and price. SetData observes both the
 * march model and its progress, so a notification from either refreshes time and slider through
 * OnObjectChanged, while the item fields are drawn only in SetData. The apply and buy buttons
 * forward straight to ON_APPLIED_CLICK and ON_BUYED_CLICK; the apply panel shows when the item is
 * owned and the buy panel when it is not.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Models;
using Core;
using UnityEngine.Events;
using Pirates.UI.Model;

namespace Pirates.UI.Views
{
    /// <summary>
    /// View for displaying march's thing that can be bought to increase speed
    /// </summary>
    public sealed class MarchCancelUpPopupView : LocalizedWindowView, IObserver
    {
        #region INSPECTOR

        // Inspector fields can be here
        [SerializeField] private Slider _sldrProgress;
        [SerializeField] private Text _txtProgressTime;
        [SerializeField] private ImageOverride _imgThingIcon;
        [SerializeField] private Text _txtThingDescription;
        [SerializeField] private Text _txtThingCount;
        [SerializeField] private GameObject _goBuyPanel;
        [SerializeField] private GameObject _goApplyPanel;
        [SerializeField] private Text _txtPrice;
        [SerializeField] private ButtonBehaviour _btnApply;
        [SerializeField] private ButtonBehaviour _btnBuy;

        #endregion


        #region FIELDS

        private readonly OneListener _onAppliedClickListener = new OneListener();
        private readonly OneListener _onBuyedClickListener = new OneListener();

        private MarchModel _data;

        #endregion


        #region PUBLIC

        public event System.Action ON_APPLIED_CLICK
        {
            add { _onAppliedClickListener.Add(value); }
            remove { _onAppliedClickListener.Remove(value); }
        }

        public event System.Action ON_BUYED_CLICK
        {
            add { _onBuyedClickListener.Add(value); }
            remove { _onBuyedClickListener.Remove(value); }
        }

        #endregion


        #region UNITY

        protected override void OnEnable()
        {
            base.OnEnable();

            // The buttons call the listeners' own Invoke, so no handler method sits in between.
            _btnApply.onClick.AddListener(_onAppliedClickListener.Invoke);
            _btnBuy.onClick.AddListener(_onBuyedClickListener.Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _btnApply.onClick.RemoveAllListeners();
            _btnBuy.onClick.RemoveAllListeners();
        }

        #endregion



        /// <summary>
        /// Passes true so localized fields on inactive children are included as well.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ALocalizedField> LocalizedFields { get { return GetComponentsInChildren<ALocalizedField>(true); } }

        /// <summary>
        /// Set data
        /// </summary>
        /// <param name="data"></param>
        public void SetData(MarchModel data, MarchCancelThingModel thing)
        {
            // Detaches from the previous march before switching, so a replaced march no longer
            // refreshes this popup.
            if (_data != null)
            {
                _data.RemoveObserver(this);
                _data.MarchProgess.RemoveObserver(this);
            }

            _data = data;

            // thing is read only on this branch; with null data the popup stops observing and
            // keeps whatever it last showed.
            if (_data != null)
            {
                _data.AddObserver(this);
                _data.MarchProgess.AddObserver(this);

                UpdateModel(_data, thing);
            }
        }

        #region IObserver implementation

        public void OnObjectChanged(Observable observable)
        {
            // Refreshes only time and slider; the item panel keeps what SetData drew.
            UpdateModel(_data);
        }

        #endregion


        #region METHODS

        private void UpdateModel(MarchModel model)
        {
            _txtProgressTime.text = model.MarchProgess.LabelRemainingTime;
            // Example: CurrentTime 60 with DurationTime 240 gives 0.25; values past the duration
            // clamp to 1.
            _sldrProgress.value = Mathf.Clamp01((float)(model.MarchProgess.CurrentTime / model.DurationTime));
            
        }

        private void UpdateModel (MarchModel model, MarchCancelThingModel thing)
        {
            UpdateModel(model);

            _imgThingIcon.SetSprite(thing.Icon);
            _txtThingDescription.text = thing.Description;
            _txtThingCount.text = thing.Count.ToString();
            _txtPrice.text = thing.Price.ToString();

            // A count of 0 shows the buy panel and any positive count the apply panel; a negative
            // count hides both.
            _goBuyPanel.SetActive( thing.Count == 0 ) ;
            _goApplyPanel.SetActive( thing.Count > 0 ) ;
        }
        #endregion
    }
}
