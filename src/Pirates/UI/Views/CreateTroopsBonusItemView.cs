/*
 * Unity view for one bonus row with an icon, a title and a value label, each set directly by the
 * caller; the icon is assigned through AsyncImageUtils.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{

    public class CreateTroopsBonusItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _bonusIcon;

        [SerializeField]
        private Text _bonusText;
        [SerializeField]
        private Text _bonusValue;

        public CreateTroopsBonusItemView() {}

        public void SetIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_bonusIcon,icon);
        }

        public void SetTitleText(string value)
        {
            _bonusText.text = value;
        }

        public void SetValue(string value)
        {
            _bonusValue.text = value;
        }
    }
}
