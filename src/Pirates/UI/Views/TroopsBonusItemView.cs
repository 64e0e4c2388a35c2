/*
 * Displays one bonus row, with a name and a value that the caller supplies as ready-made text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class TroopsBonusItemView : MonoBehaviour
    {
        [SerializeField] private Text _bonusName;
        [SerializeField] private Text _bonusValue;

        public void SetBonusName(string value)
        {
            _bonusName.text = value;
        }

        public void SetBonusValue(string value)
        {
            _bonusValue.text = value;
        }
    }
}
