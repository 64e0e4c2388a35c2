/*
 * Shows one troop as an icon, an optional name and a count label, with an optional info button
 * that raises ON_INFO_CLICK carrying the troop model. The name text and info button are
 * null-checked, so prefabs without them can use the same component; reinforcement marches use it
 * as their pooled row.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Pirates.UI.Models;
using UnityEngine.Events;

namespace Pirates.UI.Items
{
    /// <summary>
    /// View for displaying troop information
    /// </summary>
    public sealed class TroopItem : MapCampaignItem<TroopModel>
    {
        #region INSPECTOR

        // Inspector fields can be here
        [SerializeField] private ImageOverride _imgIcon;
        [SerializeField] private Text _txtNumber;
        [SerializeField] private Text _txtName;
        [SerializeField] private ButtonBehaviour _btnInfo;

        #endregion


        #region FIELDS

        private readonly OneListener<TroopModel> _onInfoClickListener = new OneListener<TroopModel>();

        #endregion


        #region PUBLIC

        public event System.Action<TroopModel> ON_INFO_CLICK
        {
            add { _onInfoClickListener.Add(value); }
            remove { _onInfoClickListener.Remove(value); }
        }

        #endregion


        #region UNITY

        protected override void OnEnable()
        {
            base.OnEnable();

            // The info button is optional; without it this item never raises ON_INFO_CLICK.
            if (null != _btnInfo)
                _btnInfo.onClick.AddListener(OnBtnInfoClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (null != _btnInfo)
                _btnInfo.onClick.RemoveAllListeners();
        }

        #endregion


        protected override void OnModelChanged(TroopModel model)
        {
            if (null != _txtName)
                _txtName.text = model.Name;

            _imgIcon.SetSprite(model.Icon);
            // The count label is hidden when CountName is null or empty, so a troop without a
            // count shows only its icon and name.
            _txtNumber.gameObject.SetActive(!string.IsNullOrEmpty(model.CountName));
            _txtNumber.text = model.CountName;
        }

        private void OnBtnInfoClicked()
        {
            _onInfoClickListener.SafeInvoke(Model);
        }
    }
}
