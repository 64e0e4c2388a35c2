/*
 * Shows one reward's icon, name and count. Each serialized reference is checked first, so an
 * unassigned field skips only that part.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class QuestRewardView : MonoBehaviour
	{
        [SerializeField]
        private ImageOverride _rewardIcon;
        [SerializeField]
        private Text _rewardName;
        [SerializeField]
        private Text _rewardCount;

		public QuestRewardView()
		{
		}

        public void SetData(AsyncSprite rewardIcon, string rewardName, string rewardCount)
        {
            if (_rewardIcon)
            {
                _rewardIcon.SetSprite(rewardIcon);
            }

            if (_rewardName)
            {
                _rewardName.text = rewardName;
            }

            if (_rewardCount)
            {
                _rewardCount.text = rewardCount;
            }
        }
	}
}
