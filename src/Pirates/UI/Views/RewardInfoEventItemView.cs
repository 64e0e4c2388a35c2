/*
 * Renders one reward: its icon, its name, and the Count from the reward's source data as plain
 * text.
 */
namespace Pirates.UI.Views {
    using Core;
    using Models;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class RewardInfoEventItemView : BehaviourWithModel<RewardInfoEventItemModel> {
        [SerializeField]
        private Image _imgIcon;
        
        [SerializeField]
        private Text _txtCount;
        
        [SerializeField]
        private Text _txtName;
        
        [SerializeField]
        private Text _txtValue;
        
        
        protected override void OnModelChanged(RewardInfoEventItemModel model) {
            AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            _txtCount.text = model.Info.Count.ToString();
            _txtName.text = model.Name;
        }
    }
}
