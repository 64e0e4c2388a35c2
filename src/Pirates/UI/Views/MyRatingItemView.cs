/*
 * Shows one own-rating row: icon and name are applied once when a model is bound, while number and
 * value are rewritten on every change notification, since only those are updated after
 * construction.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Models;

namespace Pirates.UI.Views
{
    public sealed class MyRatingItemView : Core.BehaviourWithModel<MyRatingSummaryModel>
    {
        [SerializeField] private Text _txtNumber;
        [SerializeField] private Image _imgIcon;
        [SerializeField] private Text _txtName;
        [SerializeField] private Text _txtValue;

        protected override void OnApplyModel(MyRatingSummaryModel model)
        {
            base.OnApplyModel(model);
            if (model == null) { return; }

            AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            _txtName.text = model.Name;
        }

        protected override void OnModelChanged(MyRatingSummaryModel model)
        {
            _txtNumber.text = model.Number.ToString();
            _txtValue.text = model.Value.ToString();
        }
    }
}
