/*
 * Cell view for one daily reward entry. Applying a non-null model sets the icon through
 * AsyncImageUtils and sets the count label; later model changes trigger no update.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class ItemDailyRewardView : BehaviourWithModel<ItemDailyRewardModel>
    {
        [SerializeField] private ImageOverride _imgIcon;
        [SerializeField] private Text _txtObjectsCount;

        protected override void OnApplyModel(ItemDailyRewardModel model)
        {
            base.OnApplyModel(model);
            if (model == null)
            {
                return;
            }
            AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            _txtObjectsCount.text = model.CountName;
        }

        protected override void OnModelChanged(ItemDailyRewardModel model)
        {
        }
    }
}
