/*
 * Fills one statistics row that carries an icon: the sprite goes to the image, and the name, value
 * and value color go to the texts. It has no outline handling.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class StatisticsWithIconView : BehaviourWithModel<StatisticsWithIconValue>
    {
        [SerializeField] private Image _imgIcon;
        [SerializeField] private Text _txtName;
        [SerializeField] private Text _txtValue;

        protected override void OnModelChanged(StatisticsWithIconValue model)
        {
            _imgIcon.SetSprite(model.Icon);
            _txtName.text = model.Name;
            _txtValue.text = model.Value;
            _txtValue.color = model.Color;
        }
    }
}
