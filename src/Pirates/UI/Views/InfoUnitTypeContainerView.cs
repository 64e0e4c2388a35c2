/*
 * Unity component that shows a unit type's title, name and icon, plus two columns of three bonus
 * rows each. The left column is filled with attack values and the right with defense values.
 * Initialize copies the six serialized rows into two lists, and it must run before AddAttackBonus
 * or AddDefenseBonus, which index those lists. The other setters write straight to the serialized
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUnitTypeContainerView : MonoBehaviour
    {
		#region SerializeFields

        [SerializeField]
        private Text _title;
		[SerializeField]
		private Text _unitType;
		[SerializeField]
		private ImageOverride _unitTypeIcon;
        [Space(5)]
        [SerializeField]
        private Text _leftColumnTitle;
        [SerializeField]
        private CreateTroopsBonusItemView _left1ItemText;
        [SerializeField]
        private CreateTroopsBonusItemView _left2ItemText;
        [SerializeField]
        private CreateTroopsBonusItemView _left3ItemText;
        [Space(5)]
        [SerializeField]
        private Text _rightColumnTitle;
        [SerializeField]
        private CreateTroopsBonusItemView _right1ItemText;
        [SerializeField]
        private CreateTroopsBonusItemView _right2ItemText;
        [SerializeField]
        private CreateTroopsBonusItemView _right3ItemText;

        #endregion

        /// <summary>
        /// Rows are added in order 1 to 3, so list index 0 maps to _left1ItemText, and the right
        /// list follows the same pattern.
        /// </summary>
        private List<CreateTroopsBonusItemView> _leftList = new List<CreateTroopsBonusItemView>();
        private List<CreateTroopsBonusItemView> _rightList = new List<CreateTroopsBonusItemView>();

        public void Initialize()
        {
            // Clearing first keeps repeated Initialize calls from growing the lists past three
            // entries.
            _leftList.Clear();
            _leftList.Add(_left1ItemText);
            _leftList.Add(_left2ItemText);
            _leftList.Add(_left3ItemText);

            _rightList.Clear();
            _rightList.Add(_right1ItemText);
            _rightList.Add(_right2ItemText);
            _rightList.Add(_right3ItemText);
        }

        public void SetUnitTypeText(string value)
        {
            _title.text = value;
        }

        public void SetUnitTypeValue(string value)
        {
            _unitType.text = value;
        }

        public void SetUnitTypeIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_unitTypeIcon, icon);
        }

        public void SetLeftColumnTitle(string value)
        {
            _leftColumnTitle.text = value;
        }

        public void SetRightColumnTitle(string value)
        {
            _rightColumnTitle.text = value;
        }

        /// <summary>
        /// These per-row setters bypass the lists, so they work even before Initialize.
        /// </summary>
        public void SetLeft1ItemLocalization(string value)
        {
            _left1ItemText.SetTitleText(value);
        }

        public void SetLeft2ItemLocalization(string value)
        {
            _left2ItemText.SetTitleText(value);
        }

        public void SetLeft3ItemLocalization(string value)
        {
            _left3ItemText.SetTitleText(value);
        }

        public void SetRight1ItemLocalization(string value)
        {
            _right1ItemText.SetTitleText(value);
        }

        public void SetRight2ItemLocalization(string value)
        {
            _right2ItemText.SetTitleText(value);
        }

        public void SetRight3ItemLocalization(string value)
        {
            _right3ItemText.SetTitleText(value);
        }

        /// <summary>
        /// An index equal to or above the list count is silently ignored. Index 2 sets the third
        /// row, index 3 does nothing, and before Initialize the count is 0, so every call is
        /// ignored. The value is shown through int.ToString.
        /// </summary>
        public void AddAttackBonus(int value, int index)
        {
            if (index < _leftList.Count)
            {
                var item = _leftList[index];
                item.SetValue(value.ToString());
            }
        }

        /// <summary>
        /// Same indexing rule as AddAttackBonus, applied to the right column.
        /// </summary>
        public void AddDefenseBonus(int value, int index)
        {
            if (index < _rightList.Count)
            {
                var item = _rightList[index];
                item.SetValue(value.ToString());
            }
        }
    }
}
