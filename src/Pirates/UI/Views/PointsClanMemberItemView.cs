/*
 * Table row for one clan member. Each model change shows the avatar, name, clan status and
 * formatted points. The info button is wired on enable and cleared on disable, and a click raises
 * ON_BTN_INFO_CLICK with the member's user id. The explicit ITableViewCell members hand the table
 * this component's own transform, game object and GetComponent.
 */
using System;
using Core;
using Tacticsoft;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class PointsClanMemberItemView : BehaviourWithModel<PointsClanMemberItemModel>, ITableViewCell
    {
        private readonly OneListener<int> _onBtnInfoClickListener = new OneListener<int>();

        [SerializeField]
        private ImageOverride _imgAvatar;

        [SerializeField]
        private TextOverride _txtName;

        [SerializeField]
        private TextOverride _txtType;

        [SerializeField]
        private Text _txtPoints;

        [SerializeField]
        private ButtonBehaviour _btnInfo;

        public event Action<int> ON_BTN_INFO_CLICK
        {
            add { _onBtnInfoClickListener.Add(value); }
            remove { _onBtnInfoClickListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnInfo.onClick.AddListener(OnBtnInfoClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Clearing on disable pairs with re-adding on enable, so a cell that is toggled
            // repeatedly never holds two click handlers.
            _btnInfo.onClick.RemoveAllListeners();
        }

        protected override void OnModelChanged(PointsClanMemberItemModel model)
        {
            _imgAvatar.SetSprite(model.Avatar);
            _txtName.text = model.Name;
            _txtType.text = model.ClanStatus;
            _txtPoints.text = TextsUtilites.GetNumberText(model.Points);
        }

        private void OnBtnInfoClicked()
        {
            // The id is read at click time, so a reused cell reports the member it currently
            // shows.
            _onBtnInfoClickListener.SafeInvoke(Model.UserId);
        }

        T ITableViewCell.GetComponent<T>()
        {
            return base.GetComponent<T>();
        }

        Transform ITableViewCell.transform
        {
            get { return transform; }
        }

        GameObject ITableViewCell.gameObject
        {
            get { return gameObject; }
        }
    }
}
