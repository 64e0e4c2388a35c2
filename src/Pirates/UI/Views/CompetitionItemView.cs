/*
 * Renders one competition row from a CompetitionItemModel and reports clicks on it. OnApplyModel
 * sets the type icon, the type and status markers, the icon, name and postfix, and which time
 * label is visible. OnModelChanged refreshes the time text and hides the row when its
 * remaining-time label is empty. The row button raises ON_INFO_CLICK with the current model.
 */
namespace Pirates.UI.Views {
    using System;
    using Core;
    using Models;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class CompetitionItemView : BehaviourWithModel<CompetitionItemModel> {
        [SerializeField]
        private ButtonBehaviour _btnItem;
        
        [SerializeField]
        private GameObject[] _goTypes;
        
        [SerializeField]
        private GameObject[] _goStatuses;
        
        [SerializeField]
        private ImageOverride _imgIcon;
        
        [SerializeField]
        private Text _txtName;
        
        [SerializeField]
        private Text _txtTime;
        
        [SerializeField]
        private Text _txtTimePostfix;
        
        [SerializeField]
        private Text _txtTimeCompleted;

        [SerializeField]
        private ImageOverride _iconType;

        private readonly OneListener<CompetitionItemModel> _onInfoClickListener = new OneListener<CompetitionItemModel>();

        public event Action<CompetitionItemModel> ON_INFO_CLICK {
            add => _onInfoClickListener.Add(value);
            remove => _onInfoClickListener.Remove(value);
        }

        protected override void OnEnable() {
            base.OnEnable();
            // The button listener exists only while the row is enabled. OnDisable removes every
            // listener on the button, including any added elsewhere.
            _btnItem.onClick.AddListener(OnInfoClick);
        }

        protected override void OnDisable() {
            base.OnDisable();
            _btnItem.onClick.RemoveAllListeners();
        }

        protected override void OnApplyModel(CompetitionItemModel model) {
            base.OnApplyModel(model);
            // A null model changes nothing, so the row keeps its previous content.
            if (model == null) {
                return;
            }

            // Clan and Private competitions show their matching type icon; other types turn the
            // icon off.
            if (model.Info.Type == global::Records.Initialization.CompetitionType.Clan) {
                _iconType.enabled = true;
                AsyncImageUtils.Set(_iconType,model.CompetitionClanIcon);
            } else if(model.Info.Type == global::Records.Initialization.CompetitionType.Private) {
                _iconType.enabled = true;
                AsyncImageUtils.Set(_iconType, model.CompetitionPersonalIcon);
            } else {
                _iconType.enabled = false;
            }

            // Only the marker whose index equals the enum value is shown. For example, type value
            // 1 activates _goTypes[1] alone, and a value past the array end shows none. The status
            // loop below works the same way.
            for (var i = 0; i < _goTypes.Length; i++) {
                _goTypes[i].SetActive(i == (int) model.Info.Type);
            }
            for (var i = 0; i < _goStatuses.Length; i++) {
                _goStatuses[i].SetActive(i == (int) model.Status);
            }
            AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            _txtName.text = model.Name;
            _txtTimePostfix.text = model.TimePostfix;
            // Completed competitions hide the time container (the parent of _txtTime) and show the
            // completed label instead; other statuses do the opposite.
            _txtTime.transform.parent.gameObject.SetActive(model.Status != CompetitionStatus.Completed);
            _txtTimeCompleted.gameObject.SetActive(model.Status == CompetitionStatus.Completed);
        }

        protected override void OnModelChanged(CompetitionItemModel model) {
            if (model.Status != CompetitionStatus.Completed) {
                _txtTime.text = model.LabelRemainingTime;
            }
            else {
                
                // Completed rows show the postfix followed directly by the label in one text, with
                // no separator added.
                _txtTimeCompleted.text = model.TimePostfix+model.LabelRemainingTime;
            }
            // An empty or null label deactivates the whole row. That also runs OnDisable, which
            // drops the button listener until the row is enabled again.
            gameObject.SetActive(!string.IsNullOrEmpty(model.LabelRemainingTime));
        }

        private void OnInfoClick() {
            _onInfoClickListener.SafeInvoke(Model);
        }
    }
}
