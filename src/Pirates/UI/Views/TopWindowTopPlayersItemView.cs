/*
 * A table cell for one player in the top list. SetData fills rank, medal, avatar, name,
 * archipelago, rating and clan, and hides the row for null data. Two buttons are wired while
 * enabled: the icon button raises ON_BTN_INFO_CLICKED and the plane button raises
 * ON_BTN_DESCRIPTION_CLICKED, each passing the model from the last SetData through SafeInvoke.
 * TopWindowView subscribes to both the table cells and its pinned current-player row.
 */
using Tacticsoft;

namespace Pirates.UI.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Pirates.UI.Models;
    using Pirates.UI.Windows;
    using Core;

    public class TopWindowTopPlayersItemView : BehaviourComponent, ITableViewCell
    {
        [SerializeField]
        private Text _txtNumber;

        [SerializeField]
        private Text _txtBrownNumber;

        [SerializeField]
        private Image _imgMedal;

        [SerializeField]
        private ImageOverride _imgPlayerAvatar;

        [SerializeField]
        private Button _btnIcon;

        [SerializeField]
        private Button _btnPlane;

        [SerializeField]
        private TextOverride _txtPlayerName;

        [SerializeField]
        private Text _txtArchipelagoName;

        [SerializeField]
        private Text _txtRating;


        [SerializeField]
        private TextOverride _txtClanName;

        [SerializeField]
        private GerbView _gerb;

        /// <summary>
        /// The model from the last SetData, passed to both click events.
        /// </summary>
        private TopUserSummaryModel _data = null;

        #region Events

        private readonly OneListener<TopUserSummaryModel> _onBtnInfoListener = new OneListener<TopUserSummaryModel>();
        private readonly OneListener<TopUserSummaryModel> _onBtnDescriptionListener = new OneListener<TopUserSummaryModel>();

        public event Action<TopUserSummaryModel> ON_BTN_INFO_CLICKED
        {
            add { _onBtnInfoListener.Add(value); }
            remove { _onBtnInfoListener.Remove(value); }
        }

        public event Action<TopUserSummaryModel> ON_BTN_DESCRIPTION_CLICKED
        {
            add { _onBtnDescriptionListener.Add(value); }
            remove { _onBtnDescriptionListener.Remove(value); }
        }


        #endregion


        protected override void OnEnable()
        {
            base.OnEnable();
            // The plane button goes to OnBtnPlaneClicked, which raises the description event. The
            // icon button goes to OnBtnDescriptionClicked, which raises the info event.
            _btnPlane.onClick.AddListener(OnBtnPlaneClicked);
            _btnIcon.onClick.AddListener(OnBtnDescriptionClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clears all listeners on both buttons, so each enable adds exactly one handler to
            // each.
            _btnPlane.onClick.RemoveAllListeners();
            _btnIcon.onClick.RemoveAllListeners();
        }

        public void SetData(TopUserSummaryModel data)
        {
            _data = data;

            gameObject.SetActive(data != null);

            if(data == null ) return;

            _imgMedal.enabled = data.medal != null;
            _imgMedal.SetSprite(data.medal);

            _txtNumber.text = data.position.ToString();
            _txtBrownNumber.text = data.position.ToString();
            // As in the clan row, _txtNumber is shown for selected or medal rows and the brown
            // number for all others.
            _txtNumber.gameObject.SetActive(data.isSelected || data.medal != null);
            _txtBrownNumber.gameObject.SetActive(!_txtNumber.gameObject.activeSelf);

            _imgPlayerAvatar.SetSprite(data.icon);
            _txtPlayerName.text = data.name;
            _txtArchipelagoName.text = data.archipelago;
            _txtRating.text = data.rating.ToString();

            _txtClanName.text = data.clanName;
            _gerb.SetContent(data.gerb);
            // The coat of arms object is hidden when the player has none, but the clan name text
            // is still assigned.
            _gerb.gameObject.SetActive(data.gerb != null);
        }

        /// <summary>
        /// Raises ON_BTN_DESCRIPTION_CLICKED.
        /// </summary>
        private void OnBtnPlaneClicked()
        {
            _onBtnDescriptionListener.SafeInvoke(_data);
        }

        private void OnBtnInfoClicked()
        {
            _onBtnInfoListener.SafeInvoke(_data);
        }

        /// <summary>
        /// Despite its name, this icon button handler raises ON_BTN_INFO_CLICKED.
        /// </summary>
        private void OnBtnDescriptionClicked()
        {
            _onBtnInfoListener.SafeInvoke(_data);
        }
    }
}
