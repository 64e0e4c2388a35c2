/*
 * A table cell for one clan in the top list. SetData copies a TopClanSummaryModel into the row's
 * texts and images, and hides the whole row when given null. The info button is wired only while
 * the cell is enabled, and it raises ON_BTN_INFO_CLICKED with the model from the last SetData.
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

    public class TopWindowTopClansItemView : BehaviourComponent, ITableViewCell
    {
        [SerializeField]
        private Text _txtNumber;

        [SerializeField]
        private Text _txtBrownNumber;

        [SerializeField]
        private Image _imgMedal;

        [SerializeField]
        private GerbView _viewGerb;

        [SerializeField]
        private Button _btnInfo;
        
        [SerializeField]
        private TextOverride _txtClanName;

        [SerializeField]
        private Text _txtArchipelagoName;

        [SerializeField]
        private Text _txtRating;

        [SerializeField]
        private Text _txtPlayersCount;

        [SerializeField]
        private ImageOverride _flagImage;

        /// <summary>
        /// The model from the last SetData, passed to ON_BTN_INFO_CLICKED listeners.
        /// </summary>
        private TopClanSummaryModel _data = null;

        #region Events

        private readonly OneListener<TopClanSummaryModel> _onBtnInfoListener = new OneListener<TopClanSummaryModel>();

        public event Action<TopClanSummaryModel> ON_BTN_INFO_CLICKED
        {
            add { _onBtnInfoListener.Add(value); }
            remove { _onBtnInfoListener.Remove(value); }
        }

        #endregion


        protected override void OnEnable()
        {
            base.OnEnable();
            // Added on every enable and cleared on every disable, so repeated enable cycles do not
            // stack handlers.
            _btnInfo.onClick.AddListener(OnBtnInfoClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // RemoveAllListeners drops every onClick listener on this button, including any added
            // from outside this class.
            _btnInfo.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The rank is written to both number texts, and only one of them is shown: _txtNumber when
        /// the row is selected or has a medal, otherwise the brown one. Example: position 7, not
        /// selected, no medal shows the brown "7".
        /// </summary>
        public void SetData(TopClanSummaryModel data)
        {
            _data = data;

            gameObject.SetActive(data != null);

            if (data == null) return;

            // The medal image is turned off when there is no medal sprite.
            _imgMedal.enabled = data.medal != null;
            _imgMedal.SetSprite(data.medal);

            _flagImage.SetSprite(data.flag);

            _txtNumber.text = data.position.ToString();
            _txtBrownNumber.text = data.position.ToString();
            _txtNumber.gameObject.SetActive(data.isSelected || data.medal != null);
            _txtBrownNumber.gameObject.SetActive(!_txtNumber.gameObject.activeSelf);
            _viewGerb.SetContent(data.icon);
            _txtClanName.text = data.name;
            _txtArchipelagoName.text = data.archipelago;
            _txtRating.text = data.rating.ToString();
            // The verbatim string yields one backslash, so 12 members out of 30 reads "12 \ 30".
            _txtPlayersCount.text = string.Format("{0} \\ {1}", data.membersCount, data.maxMembersCount);
        }

        private void OnBtnInfoClicked()
        {
            _onBtnInfoListener.Invoke(_data);
        }
    }
}
