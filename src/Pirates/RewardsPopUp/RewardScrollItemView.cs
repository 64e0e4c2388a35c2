/*
 * Fills one row of a rewards list by copying a Reward's title and its first, second and third
 * place counts into up to four serialized Text labels. Each label is optional, so an unassigned
 * one is skipped, and a null reward leaves every label unchanged.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.RewardsPopUp
{
    //элемент списка
    public class RewardScrollItemView : MonoBehaviour
    {

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _firstPlaceLabel;

        [SerializeField]
        private Text _secondPlaceLabel;

        [SerializeField]
        private Text _thirdPlaceLabel;

        public void SetData(Reward reward)
        {
            if (reward == null)
            {
                return;
            }

            // Unity's implicit bool check is false both for an unassigned reference and for a
            // destroyed component.
            if (_title)
            {
                _title.text = reward.Title;
            }

            if (_firstPlaceLabel)
            {
                // The place counts go through TextsUtilites.GetCountableText rather than plain
                // ToString, so all three labels share one formatting rule.
                _firstPlaceLabel.text = TextsUtilites.GetCountableText(reward.FirstPlaceRewards);
            }

            if (_secondPlaceLabel)
            {
                _secondPlaceLabel.text = TextsUtilites.GetCountableText(reward.SecondPlaceRewards);
            }

            if (_thirdPlaceLabel)
            {
                _thirdPlaceLabel.text = TextsUtilites.GetCountableText(reward.ThirdPlaceRewards);
            }
        }

    }
}
