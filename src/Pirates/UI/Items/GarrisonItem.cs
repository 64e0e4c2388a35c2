/*
 * Shows one garrison: sender name, avatar with its background, troop count, action name,
 * coordinates and a troop progress timer, with revoke, details, info and coordinates buttons.
 * Details and info both raise ON_DETAILS_CLICK, revoke raises ON_CANCEL_CLICK with the model, and
 * the coordinates button raises ON_COORDINATES_CLICK with the Point from Model.Info. OnApplyModel
 * only moves the progress observer between models; the display is drawn in OnModelChanged, whose
 * static part runs only when the model reports IsChanged. Whether coordinates appear depends on
 * IsShowCoordinates and on whether the garrison has progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates.UI.Models;
using Core;
using System.Collections.Generic;

namespace Pirates.UI.Items
{
    /// <summary>
    /// View for displaying garrison's information
    /// </summary>
    public sealed class GarrisonItem : MapCampaignItem<GarrisonModel>
    {
        #region INSPECTOR

        // Inspector fields can be here
        [SerializeField] private Text _txtHeader;
        [SerializeField] private ImageOverride _imgIcon;
        [SerializeField] private Image _imgIconBack;
        [SerializeField] private Text _txtTroopsHeader;
        [SerializeField] private Text _txtTroopsValue;
        [SerializeField] private Text _txtAction;
        [SerializeField] private Text _txtTroopsProgress;
        [SerializeField] private Text _txtCoordinates;
        [SerializeField] private Slider _sldrTroopsProgress;
        [SerializeField] private ButtonBehaviour _btnDetail;
        [SerializeField] private ButtonBehaviour _btnRevoke;
        [SerializeField] private ButtonBehaviour _btnCoordinates;
        [SerializeField] private ButtonBehaviour _btnInfo;

        #endregion


        #region FIELDS

        private readonly OneListener<GarrisonModel> _onDetailsClickListener = new OneListener<GarrisonModel>();
        private readonly OneListener<GarrisonModel> _onCancelClickListener = new OneListener<GarrisonModel>();
        private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();

        #endregion


        #region PROPERTIES

        /// <summary>
        /// Shows or hides the details button
        /// </summary>
        public bool IsShowDetailsButton
        {
            // Null-checked, so prefabs without a details button still accept the setter.
            set { if (null != _btnDetail) _btnDetail.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Show coordinates on popup
        /// </summary>
        public bool IsShowCoordinates { private get; set; }

        #endregion


        #region PUBLIC

        public event System.Action<GarrisonModel> ON_DETAILS_CLICK
        {
            add { _onDetailsClickListener.Add(value); }
            remove { _onDetailsClickListener.Remove(value); }
        }

        public event System.Action<GarrisonModel> ON_CANCEL_CLICK
        {
            add { _onCancelClickListener.Add(value); }
            remove { _onCancelClickListener.Remove(value); }
        }

        public event System.Action<Point> ON_COORDINATES_CLICK
        {
            add { _onCoordinatesClickListener.Add(value); }
            remove { _onCoordinatesClickListener.Remove(value); }
        }

        #endregion


        #region CONSTRUCTOR

        /// <summary>
        /// Starts with coordinates hidden for garrisons that have progress; callers turn them on
        /// through IsShowCoordinates.
        /// </summary>
        public GarrisonItem()
        {
            IsShowCoordinates = false;
        }

        #endregion


        #region UNITY

        protected override void OnEnable()
        {
            base.OnEnable();

            UIUtils.AddClickListener(_btnRevoke, OnBtnCancelClicked);
            UIUtils.AddClickListener(_btnDetail, OnBtnDetailsClicked);
            UIUtils.AddClickListener(_btnCoordinates, OnCoordinatesClicked);
            // The info button reuses the details handler, so both buttons raise ON_DETAILS_CLICK.
            UIUtils.AddClickListener(_btnInfo, OnBtnDetailsClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UIUtils.RemoveAllClickListeners(_btnRevoke);
            UIUtils.RemoveAllClickListeners(_btnDetail);
            UIUtils.RemoveAllClickListeners(_btnCoordinates);
            UIUtils.RemoveAllClickListeners(_btnInfo);
        }

        #endregion


        /// <summary>
        /// Draws nothing itself: it detaches this item from the progress of the model Model refers
        /// to and attaches it to the incoming model's progress.
        /// </summary>
        protected override void OnApplyModel(GarrisonModel model)
        {
            base.OnApplyModel(model);

            if (Model != null)
                Model.GarrisonProgress.RemoveObserver(this);

            if (model != null)
            {
                model.GarrisonProgress.AddObserver(this);
            }
        }

        protected override void OnModelChanged(GarrisonModel model)
        {
            _txtTroopsProgress.text = model.GarrisonProgress.LabelRemainingTime;
            // Example: 45 of 180 gives 0.25, clamped to the 0..1 range. Unlike the march items,
            // the duration comes from the progress object, not the model.
            _sldrTroopsProgress.value = Mathf.Clamp01((float)(model.GarrisonProgress.CurrentTime / model.GarrisonProgress.DurationTime));

            // Timer and slider above refresh on every notification; the fields below are redrawn
            // only when the model reports IsChanged.
            if (!model.IsChanged) return;

            _txtHeader.text = model.SenderName;

            _imgIcon.SetSprite(model.Avatar);
            _imgIconBack.SetSprite(model.AvatarBack);

            _txtTroopsValue.text = model.CountUnits.ToString();
            _txtAction.text = model.ActionName;

            // With progress, the slider and action text show and coordinates appear only if
            // IsShowCoordinates is true; without progress, slider and action hide and coordinates
            // always show.
            _sldrTroopsProgress.gameObject.SetActive(model.GarrisonProgress.HasProgress);
            // The parent of the coordinates text is toggled, so anything grouped under it shows
            // and hides together with the text.
            _txtCoordinates.transform.parent.gameObject.SetActive(IsShowCoordinates || !model.GarrisonProgress.HasProgress);
            _txtAction.gameObject.SetActive(model.GarrisonProgress.HasProgress);

            _txtCoordinates.text = model.Coordinates;
        }


        #region HANDLERS FOR UI

        private void OnBtnCancelClicked()
        {
            _onCancelClickListener.SafeInvoke(Model);
        }

        private void OnBtnDetailsClicked()
        {
            _onDetailsClickListener.SafeInvoke(Model);
        }

        private void OnCoordinatesClicked()
        {
            // Sends the coordinate Point from Model.Info rather than the model itself.
            _onCoordinatesClickListener.SafeInvoke(Model.Info.Coordinates);
        }
        #endregion
    }
}
