/*
 * Shows one of the player's own marches: back image, defender and march icons, description, sender
 * name, a colored progress bar, a waiting-for-battle warning and an auto-attack toggle, with info,
 * details, cancel and accelerate buttons that each raise an event carrying the current model.
 * OnApplyModel moves the progress observer to the incoming model and forces a full redraw; later
 * notifications take the lighter path in UpdateModel unless the model reports IsChanged. Which
 * buttons show depends on whether the march is returning or waiting for battle, and
 * CheckOnShowSpace widens a spacer by one slot per hidden button.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Models;
using Core;
using UnityEngine.Events;
using Pirates.UI.Views;

namespace Pirates.UI.Items
{
    /// <summary>
    /// View of march that is going to attack
    /// </summary>
    public sealed class MarchItem : MapCampaignItem<MarchModel>
    {
        #region INSPECTOR

        // Inspector fields can be here
        [SerializeField] private ImageOverride _imgDefenderIcon;
        [SerializeField] private ButtonBehaviour _btnCancel;
        [SerializeField] private ButtonBehaviour _btnDetails;
        [SerializeField] private ButtonBehaviour _btnAccelerate;
        [SerializeField] private LayoutElement _leButtonsSpace;
        [SerializeField] private ButtonBehaviour _btnInfo;
        [SerializeField] private Text _txtAttackHeader;
        [SerializeField] private TextOverride _txtAttackName;
        [SerializeField] private Text _txtProgressTime;
        /// <summary>
        /// Indexed by the integer value of the march progress color, so the array order has to
        /// match the color values.
        /// </summary>
        [SerializeField] private Image[] _imgProgressBarFills;
        [SerializeField] private Slider _sldrProgress;
        [SerializeField] private SettingsToggle _tglAutoAttack;
        [SerializeField] private ImageOverride _imgAttackIcon;
        [SerializeField] private Image _imgBack;
        [SerializeField] private GameObject _goWaitingForBattleWarning;
        
        #endregion

        /// <summary>
        /// Width of one button slot, taken from the spacer's minWidth; see CheckOnShowSpace.
        /// </summary>
        private float _minWidthSpace;
        #region FIELDS

        private readonly OneListener<MarchModel> _onBtnInfoClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onDetailsClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onCancelClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onAccelerateClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onAutoAttackClickListener = new OneListener<MarchModel>();
        #endregion


        #region PROPERTIES

        /// <summary>
        /// Enables or disables the info button
        /// </summary>
        public bool IsShowInfoButton { set { _btnInfo.enabled = value; } }

        /// <summary>
        /// Shows or hides the details button
        /// </summary>
        public bool IsShowDetailsButton
        {
            // Every change to the details button's visibility recomputes the spacer width.
            set { _btnDetails.gameObject.SetActive(value); CheckOnShowSpace(); }
        }

        #endregion

        #region PUBLIC

        public event System.Action<MarchModel> ON_BTN_INFO_CLICK
        {
            add { _onBtnInfoClickListener.Add(value); }
            remove { _onBtnInfoClickListener.Remove(value); }
        }
        public event System.Action<MarchModel> ON_DETAILS_CLICK
        {
            add { _onDetailsClickListener.Add(value); }
            remove { _onDetailsClickListener.Remove(value); }
        }

        public event System.Action<MarchModel> ON_CANCEL_CLICK
        {
            add { _onCancelClickListener.Add(value); }
            remove { _onCancelClickListener.Remove(value); }
        }

        public event System.Action<MarchModel> ON_ACCELERATE_CLICK
        {
            add { _onAccelerateClickListener.Add(value); }
            remove { _onAccelerateClickListener.Remove(value); }
        }


        public event System.Action<MarchModel> ON_AUTO_ATTACK_CLICK
        {
            add { _onAutoAttackClickListener.Add(value); }
            remove { _onAutoAttackClickListener.Remove(value); }
        }

        #endregion

        #region UNITY

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnInfo.onClick.AddListener(OnBtnInfoClicked);
            _btnAccelerate.onClick.AddListener(OnBtnAccelerateClicked);
            _btnCancel.onClick.AddListener(OnBtnCancelClicked);
            _btnDetails.onClick.AddListener(OnBtnDetailsClicked);
            _tglAutoAttack.onClick.AddListener(OnAutoAttackClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _btnInfo.onClick.RemoveAllListeners();
            _btnAccelerate.onClick.RemoveAllListeners();
            _btnCancel.onClick.RemoveAllListeners();
            _btnDetails.onClick.RemoveAllListeners();
            _tglAutoAttack.onClick.RemoveAllListeners();
        }

        #endregion

        /// <summary>
        /// Example: a slot width of 80 with details and cancel hidden sets the spacer's minWidth
        /// and preferredWidth to 160; with nothing hidden the width becomes 0 and the spacer is
        /// ignored by the layout. The spacer is written only when its minWidth differs from the
        /// computed value.
        /// </summary>
        private void CheckOnShowSpace()
        {
            // The slot width is captured from the inspector value on the first call, before this
            // method overwrites minWidth; while it truncates to 0 it is read again on each call.
            _minWidthSpace = (int)_minWidthSpace == 0 ? _leButtonsSpace.minWidth : _minWidthSpace;

            ButtonBehaviour[] buttons = { _btnDetails, _btnCancel, _btnAccelerate };
            // activeSelf reads each button's own flag, so the count does not depend on whether a
            // parent is active.
            int hiddenButtonsCount = System.Linq.Enumerable.Count(buttons, (temp) =>{ return !temp.gameObject.activeSelf; });
            if (_leButtonsSpace.minWidth != (hiddenButtonsCount * _minWidthSpace))
            {
                _leButtonsSpace.ignoreLayout = hiddenButtonsCount == 0;
                _leButtonsSpace.minWidth = hiddenButtonsCount * _minWidthSpace;
                _leButtonsSpace.preferredWidth = hiddenButtonsCount * _minWidthSpace;
            }
        }

        protected override void OnApplyModel(MarchModel model)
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

        protected override void OnModelChanged(MarchModel model)
        {
            UpdateModel(model, false);
        }


        #region METHODS

        private void UpdateModel(MarchModel model, bool isForced)
        {
            _txtProgressTime.text = model.MarchProgess.LabelRemainingTime;

            // Example: CurrentTime 50 with DurationTime 200 gives 0.25; values past the duration
            // clamp to 1.
            _sldrProgress.value = Mathf.Clamp01((float)(model.MarchProgess.CurrentTime / model.DurationTime));

            // The toggle follows IsAutoAttack on every call, but its value is written only when it
            // differs.
            float autoAttackValue = model.IsAutoAttack ? 1 : 0;
            if (_tglAutoAttack.value != autoAttackValue)
            {
                _tglAutoAttack.value = autoAttackValue;
            }

            // Everything below runs only on a forced apply or when the model reports IsChanged,
            // and ends with Commit.
            if (!model.IsChanged && !isForced) return;

            _imgBack.SetSprite(model.AvatarBack);
            _imgDefenderIcon.SetSprite(model.AvatarEnemy);
            _imgAttackIcon.SetSprite(model.MarchIcon);
            // Disables the march icon when the model has none.
            _imgAttackIcon.enabled = !(null == model.MarchIcon);

            _txtAttackHeader.text = model.Description;
            _txtAttackName.text = model.SenderName;

            // Activates only the fill whose index equals the progress color; for example, a color
            // value of 2 shows element 2 and hides the rest, and that element becomes the slider
            // fill below.
            for (int i = 0; i < _imgProgressBarFills.Length; i++)
                _imgProgressBarFills[i].gameObject.SetActive(i == (int)(model.MarchProgess.ProgressColor));

            // Waiting for battle swaps the slider for the warning.
            _goWaitingForBattleWarning.SetActive( model.IsWaitingForAttack);
            _sldrProgress.gameObject.SetActive(!model.IsWaitingForAttack);

            _sldrProgress.fillRect = _imgProgressBarFills[(int)(model.MarchProgess.ProgressColor)].rectTransform;
            // A returning march fills right to left, and its fill is mirrored with an x scale of
            // -1.
            _sldrProgress.direction = model.IsReturned ? Slider.Direction.RightToLeft : Slider.Direction.LeftToRight;
            _sldrProgress.fillRect.localScale = model.IsReturned ? new Vector2(-1, 1) : Vector2.one;

            // Cancel is offered only while the march is outgoing and not waiting for battle;
            // accelerate only while it is not waiting.
            _btnCancel.gameObject.SetActive(!model.IsReturned && !model.IsWaitingForAttack);
            _btnAccelerate.gameObject.SetActive(!model.IsWaitingForAttack);
            _tglAutoAttack.gameObject.SetActive(IsAcceptAutoAttack(model));

            // Runs after every button visibility change above, so the spacer matches the final set
            // of hidden buttons.
            CheckOnShowSpace();
            model.Commit();
        }
        #endregion


        #region HANDLERS FOR UI
        /// <summary>
        /// True only for Fight or Assault marches that are neither returning nor waiting for
        /// battle.
        /// </summary>
        private bool IsAcceptAutoAttack(MarchModel model)
        {
            if (model.IsReturned || model.IsWaitingForAttack)
                return false;

            if(model.Type != Map.MarchType.Fight && model.Type != Map.MarchType.Assault)
                return false;

            return true;
        }

        private void OnBtnInfoClicked()
        {
            _onBtnInfoClickListener.SafeInvoke(Model);
        }

        private void OnBtnAccelerateClicked()
        {
            _onAccelerateClickListener.SafeInvoke(Model);
        }

        private void OnBtnCancelClicked()
        {
            _onCancelClickListener.SafeInvoke(Model);
        }

        private void OnBtnDetailsClicked()
        {
            _onDetailsClickListener.SafeInvoke(Model);
        }

        private void OnAutoAttackClicked()
        {
            _onAutoAttackClickListener.Invoke(Model);
        }
        #endregion
    }
}
