/*
 * Fills one statistics row: name, value text and color, an outline turned off for red values, and
 * an optional check image. The check image appears only for StatisticsWithIconValue models and
 * shows their icon.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class StatisticsView : BehaviourWithModel<StatisticsValue>
    {
        [SerializeField] private Text _txtName;
        [SerializeField] private Text _txtValue;
        [SerializeField] private Outline _outline;
        [SerializeField] private Image _imgCheck;

        protected override void OnModelChanged(StatisticsValue model)
        {
            _txtName.text = model.Name;
            _txtValue.text = model.Value;
            _txtValue.color = model.Color;

            if (null != _outline)
            {
                _outline.enabled = !model.IsRed;
            }

            if (null != _imgCheck)
            {
                // For any other model type the check image is hidden.
                _imgCheck.gameObject.SetActive(model is StatisticsWithIconValue);
            }

            if (model is StatisticsWithIconValue)
            {
                _imgCheck.SetSprite((model as StatisticsWithIconValue).Icon);
            }
        }
    }
}
