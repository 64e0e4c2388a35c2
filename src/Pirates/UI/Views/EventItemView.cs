/*
 * Renders one event row from an EventItemModel: value, name, icon and background sprite, plus a
 * remaining-time text that also decides whether the row is visible. The info button and the row
 * button both raise ON_INFO_CLICK with the current model.
 */
namespace Pirates.UI.Views {
    using System;
    using Core;
    using Models;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class EventItemView : BehaviourWithModel<EventItemModel> {
        [SerializeField]
        private ButtonBehaviour _btnInfo;
        
        [SerializeField]
        private ButtonBehaviour _btnItem;
        
        [SerializeField]
        private ImageOverride _imgIcon;
        
        [SerializeField]
        private Image _imgBackDecor;
        
        [SerializeField]
        private Text _txtValue;
        
        [SerializeField]
        private Text _txtDescription;
        
        [SerializeField]
        private Text _txtTime;

        private readonly OneListener<EventItemModel> _onInfoClickListener = new OneListener<EventItemModel>();

        public event Action<EventItemModel> ON_INFO_CLICK {
            add => _onInfoClickListener.Add(value);
            remove => _onInfoClickListener.Remove(value);
        }

        protected override void OnEnable() {
            base.OnEnable();
            // Both buttons share one handler, so either one opens the same info. OnDisable removes
            // the listeners with RemoveAllListeners, and they are added again here.
            _btnInfo.onClick.AddListener(OnInfoClick);
            _btnItem.onClick.AddListener(OnInfoClick);
        }

        protected override void OnDisable() {
            base.OnDisable();
            _btnInfo.onClick.RemoveAllListeners();
            _btnItem.onClick.RemoveAllListeners();
        }

        protected override void OnApplyModel(EventItemModel model) {
            base.OnApplyModel(model);
            // A null model changes nothing, so the row keeps its previous texts and sprites.
            if (model == null) {
                return;
            }
            _txtValue.text = model.Value;
            _txtDescription.text = model.Name;
            AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            AsyncImageUtils.SetSprite(_imgBackDecor, model.BackIcon);
        }

        protected override void OnModelChanged(EventItemModel model) {
            _txtTime.text = model.LabelRemainingTime;
            // An empty or null label hides the row. Deactivation also runs OnDisable, which
            // removes both button listeners.
            gameObject.SetActive(!string.IsNullOrEmpty(model.LabelRemainingTime));
        }

        private void OnInfoClick() {
            _onInfoClickListener.SafeInvoke(Model);
        }
    }
}
