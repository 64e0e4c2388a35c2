/*
 * Renders a clickable statistics row with an icon and reports clicks with the row's model. The
 * button handler is attached in OnEnable and removed in OnDisable, and subscribers are kept in a
 * OneListener behind ON_ITEM_CLICK. Name, value, color, outline and icon are refreshed on each
 * model change.
 */
using System;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class ContainerStatisticsWithIconView : BehaviourWithModel<ContainerStatisticsWithIconValue>
    {
        public event Action<ContainerStatisticsWithIconValue> ON_ITEM_CLICK
        {
            add { _onItemClickListener.Add(value); }
            remove { _onItemClickListener.Remove(value); }
        }

        [SerializeField] private ButtonBehaviour _btnItem;
        [SerializeField] private Text _txtName;
        [SerializeField] private Text _txtValue;
        [SerializeField] private Image _imgIcon;
        [SerializeField] private Outline _outline;

        private readonly OneListener<ContainerStatisticsWithIconValue> _onItemClickListener = new OneListener<ContainerStatisticsWithIconValue>();

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnItem.onClick.AddListener(OnBtnItemClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners drops every listener on the button, including any that were added
            // outside this class.
            _btnItem.onClick.RemoveAllListeners();
        }

        protected override void OnModelChanged(ContainerStatisticsWithIconValue model)
        {
            _txtName.text = model.Name;
            _txtValue.text = model.Value;
            _txtValue.color = model.Color;

            if (null != _outline)
            {
                _outline.enabled = !model.IsRed;
            }

            _imgIcon.SetSprite(model.Icon);
        }

        private void OnBtnItemClick()
        {
            // Passes Model as it is at click time, so a pooled view that is reused for another
            // item reports the new item.
            _onItemClickListener.SafeInvoke(this.Model);
        }
    }
}
