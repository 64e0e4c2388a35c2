/*
 * Shows an enemy march heading toward the player: attacker avatar, description, sender name,
 * remaining time and a progress slider, with a details button that raises ON_DETAILS_CLICK
 * carrying the current model. OnApplyModel moves the progress observer from the previous model to
 * the incoming one and forces a full redraw. Later notifications go through OnModelChanged, which
 * refreshes time and slider every time but redraws the rest only when the model reports changes.
 * Buttons are wired in OnEnable and cleared in OnDisable, so clicks are handled only while the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Models;
using Core;
using UnityEngine.Events;

namespace Pirates.UI.Items
{
    public sealed class EnemyMarchItem : MapCampaignItem<EnemyMarchModel>
    {
        #region INSPECTOR

        // Inspector fields can be here
        [SerializeField] private ImageOverride _imgAttackerIcon;
        [SerializeField] private ButtonBehaviour _btnDetails;
        [SerializeField] private Text _txtAttackHeader;
        [SerializeField] private Text _txtAttackName;
        [SerializeField] private Text _txtProgressTime;
        [SerializeField] private GameObject _goUnknownTime;

        [SerializeField] private Slider _greenSldrProgress;

        #endregion

        #region FIELDS

        private readonly OneListener<EnemyMarchModel> _onDetailsClickListener = new OneListener<EnemyMarchModel>();

        #endregion

        #region PROPERTIES

        public ButtonBehaviour BtnDetails { get { return _btnDetails; } }

        #endregion

        #region PUBLIC

        public event System.Action<EnemyMarchModel> ON_DETAILS_CLICK
        {
            add { _onDetailsClickListener.Add(value); }
            remove { _onDetailsClickListener.Remove(value); }
        }

        #endregion

        #region UNITY
        protected override void OnEnable()
        {
            base.OnEnable();

            _btnDetails.onClick.AddListener(OnBtnDetailsClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Clears every listener on the button, not only the one added in OnEnable, so the next
            // OnEnable starts again from a single handler.
            _btnDetails.onClick.RemoveAllListeners();
        }

        #endregion


        /// <summary>
        /// Detaches this item from the progress of the model Model refers to, then observes the
        /// incoming model's progress and redraws everything with isForced set.
        /// </summary>
        protected override void OnApplyModel(EnemyMarchModel model)
        {
            base.OnApplyModel(model);

            if (Model != null)
                Model.MarchProgess.RemoveObserver(this);

            if (model != null)
            {
                model.MarchProgess.AddObserver(this);
                UpdateModel(model, true);
            }
        }

        protected override void OnModelChanged(EnemyMarchModel model)
        {
            UpdateModel(model, false);
        }

        #region METHODS

        private void UpdateModel(EnemyMarchModel model, bool isForced)
        {
            _txtProgressTime.text = model.MarchProgess.LabelRemainingTime;

            // Example: CurrentTime 30 with DurationTime 120 gives 0.25; a CurrentTime past the
            // duration clamps to 1.
            float progress = Mathf.Clamp01((float)( model.MarchProgess.CurrentTime / model.DurationTime ));

            _greenSldrProgress.value = progress;
            
            // Time text and slider above run on every notification; everything below is redrawn
            // only on a forced apply or when the model reports IsChanged, and Commit is called
            // after it.
            if (!model.IsChanged && !isForced)
                return;

            _imgAttackerIcon.SetSprite(model.AvatarEnemy);
            _txtAttackHeader.text = model.Description;
            _txtAttackName.text = model.SenderName;

            // Green shows the slider and Red shows the unknown-time marker; any other color hides
            // both.
            _greenSldrProgress.gameObject.SetActive(model.MarchProgess.ProgressColor == MarchProgressColor.Green);
            _goUnknownTime.gameObject.SetActive(model.MarchProgess.ProgressColor == MarchProgressColor.Red);

            model.Commit();
        }

        #endregion


        private void OnBtnDetailsClicked()
        {
            _onDetailsClickListener.SafeInvoke(Model);
        }
    }

}
