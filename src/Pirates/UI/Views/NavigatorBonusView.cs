/*
 * Displays one navigator bonus row by copying the model's LevelRange and Info into two Text fields
 * when a model is applied; a null model leaves the texts unchanged.
 */
using Core;
using Pirates.UI.Models;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class NavigatorBonusView:BehaviourWithModel<NavigatorBonusModel>
    {
        /// <summary>
        /// FormerlySerializedAs keeps the values already stored under the old field names.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("_txtlvl")]
        private Text _txtLevelRange;
        [FormerlySerializedAs("_txtinfo")]
        [SerializeField]
        private Text _txtInfo;

        protected override void OnApplyModel(NavigatorBonusModel model)
        {
            base.OnApplyModel(model);
            if (null == model)
            {
                return;
            }
            _txtLevelRange.text =  model.LevelRange;
            _txtInfo.text = model.Info;
        }

        /// <summary>
        /// The body is empty, so later changes to the model do not refresh the texts.
        /// </summary>
        protected override void OnModelChanged(NavigatorBonusModel model)
        {
        }
    }
}
