/*
 * Shows one reward tier of an event info: its points label, a completed check mark and a pooled
 * list of reward rows, one RewardInfoEventItemView per reward. OnApplyModel rebuilds the reward
 * rows, and OnModelChanged updates the label and check mark.
 */
using Utilities;
namespace Pirates.UI.Views {
    using Core;
    using Models;
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public sealed class RewardContainerInfoEventItemView : BehaviourWithModel<RewardContainerInfoEventItemModel> {
        [SerializeField]
        private Text _txtPoints;
        
        [SerializeField]
        private GameObject _goChecked;
        
        [SerializeField]
        private ComponentPoolFactory _rewardsPoolFactory;
        
        protected override void OnApplyModel(RewardContainerInfoEventItemModel model) {
            base.OnApplyModel(model);
            // A null model releases every pooled reward row instead of only hiding them.
            if (model == null)
            {
                _rewardsPoolFactory.ReleaseAllInstances();
                return;
            }
            // Existing rows are recycled, one row is taken per reward, and rows not taken are
            // hidden.
            _rewardsPoolFactory.PutInstancesToPool();
            var i = 1;
            foreach (var reward in model.Rewards) {
                var view = _rewardsPoolFactory.Get<RewardInfoEventItemView>(i++);
                view.Model = reward;
            }

            _rewardsPoolFactory.HideUnusedInstances();
        }

        protected override void OnModelChanged(RewardContainerInfoEventItemModel model) {
            _txtPoints.text = model.PointsName;
            _goChecked.SetActive(model.Completed);
        }
    }
}
