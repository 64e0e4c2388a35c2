/*
 * Shows the troop count and food consumption against production below the unit creation list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class SelectForCreateBottomContainerView : MonoBehaviour
    {
        [SerializeField] private Text _troopsCountText;
        [SerializeField] private Text _troopsCount;
        [SerializeField] private Text _foodProductionText;
        [SerializeField] private Text _foodProduction;

        public void SetTroopsCountText(string value)
        {
            _troopsCountText.text = value;
        }

        public void SetTroopsCountValue(string value)
        {
            _troopsCount.text = value;
        }

        public void SetTroopsProductionText(string value)
        {
            _foodProductionText.text = value;
        }

        /// <summary>
        /// Both values are rounded to whole numbers. When consumption exceeds production it is
        /// wrapped in a red rich-text tag and " / " is used; otherwise "/" is used with no spaces.
        /// Example: 120.6 and 100 give a red 121, then " / 100", then the per-hour text.
        /// </summary>
        public void SetTroopsProductionValue(double consumptionValue, double productionValue,string perHourLocalization)
        {
            if(consumptionValue>productionValue)
            {
                _foodProduction.text = "<color=#e73434>" + Math.Round(consumptionValue, 0) + "</color>" +
                                       " / " + Math.Round(productionValue, 0) + " " + perHourLocalization;
            }
            else
            {
                _foodProduction.text = Math.Round(consumptionValue, 0) + "/" + Math.Round(productionValue, 0) + " " + perHourLocalization;
            }
        }
    }
}
