/*
 * Displays one achievement reward as its quantity number; a null reward or an unassigned text
 * reference leaves the view unchanged.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class AchievementRewardView : MonoBehaviour
    {
        #region Variables
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        #endregion

        #region Methods
        public void SetReward(AchievementReward reward)
        {
            if (reward == null)
                return;

            if (_description)
            {
                _description.text = reward.RewardQuantity.ToString();
            }
        }
        #endregion
    }

}
