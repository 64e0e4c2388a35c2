/*
 * Drives the achievements window. On show it builds a hard-coded set of four achievements, stores
 * it in Data and hands it to the view, which creates one row per achievement. When a row's reward
 * button is clicked, the view raises OnGetRewardClick with that row's Achievement. The handler
 * advances that achievement in place and rebuilds the whole list from Data. Because the rows hold
 * the same Achievement objects as Data, the handler's edits survive the rebuild.
 */
using Facebook.Unity;
using Pirates.Managers;
using Pirates.Net;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class AchievementsWindowMediator : BaseWindowMediator<AchievementsWindowView>
    {
        /// <summary>
        /// Holds the data last built in ShowStart; SetData and the reward handler both read it.
        /// </summary>
        private WindowData Data;

        #region Methods
        public AchievementsWindowMediator()
        {
        }
        /// <summary>
        /// Subscribes only after base.Mediate has run and a view exists; UnMediate removes the same
        /// handler.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            if (!Target)
                return;

            Target.OnGetRewardClick += OnGetRewardClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            if (!Target)
                return;
            Target.OnGetRewardClick -= OnGetRewardClick;
        }

        /// <summary>
        /// Data is replaced on every show, so progress made during an earlier showing is not
        /// carried into the next.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            Data = GetFakeData();

            if (!Target || Data == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }

            SetData();
        }

        /// <summary>
        /// Destroys the rows once hiding has finished, so the next ShowStart begins from an empty
        /// list.
        /// </summary>
        public override void HideEnd()
        {
            base.HideEnd();
            if (Target)
            {
                Target.CleanContent();
            }
        }

        /// <summary>
        /// Clears existing rows before adding new ones. Without this, each rebuild after a reward
        /// click would add a second set of rows under the first.
        /// </summary>
        private void SetData()
        {
            if (!Target)
                return;

            Target.CleanContent();
            var temp = Data as AchievementsWindowData;
            if (temp == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "window data is null");
                return;
            }
            Target.SetContent(temp);
        }

        /// <summary>
        /// Raises the level by one up to a cap of 3 and resets progress: 0 when the new level is
        /// below 3, 1 when it reaches 3. Example: level 2 becomes 3 with progress 1, which the row
        /// shows as a full red bar with the reward button hidden. Level 0 becomes 1 with progress
        /// 0, which shows an empty bar and hides the button.
        /// </summary>
        private void OnGetRewardClick(Achievement obj)
        {
            if (obj == null) return;

            var newLevel = obj.Level < 3 ? obj.Level + 1 : obj.Level;

            obj.Level = newLevel;
            obj.CurrentProgress = obj.Level >= 3 ? 1 : 0;

            SetData();
        }

        /// <summary>
        /// Four achievements cover levels 0 to 3 with progress 1, 0, 0.5 and 1, and two rewards
        /// each. Only entry 0 (level 0, progress 1) starts with its reward button shown. The others
        /// are either below full progress or already at level 3.
        /// </summary>
        private AchievementsWindowData GetFakeData()
        {
            var fakeData = new AchievementsWindowData();
            fakeData.Achievements = new Achievement[4];

            fakeData.Achievements[0] = new Achievement();

            fakeData.Achievements[0].Title = "Ачивка0";
            fakeData.Achievements[0].Level = 0;
            fakeData.Achievements[0].NextLevelQuestMessage = "Забей предпльчья";
            fakeData.Achievements[0].AchievementRewards = new AchievementReward[2];

            fakeData.Achievements[0].AchievementRewards[0] = new AchievementReward();
            fakeData.Achievements[0].AchievementRewards[0].RewardQuantity = 120;
            fakeData.Achievements[0].AchievementRewards[1] = new AchievementReward();
            fakeData.Achievements[0].AchievementRewards[1].RewardQuantity = 150;

            fakeData.Achievements[0].CurrentProgress = 1f;

            fakeData.Achievements[1] = new Achievement();

            fakeData.Achievements[1].Title = "Ачивка1";
            fakeData.Achievements[1].Level = 1;
            fakeData.Achievements[1].NextLevelQuestMessage = "Забей предпльчья1";
            fakeData.Achievements[1].AchievementRewards = new AchievementReward[2];

            fakeData.Achievements[1].AchievementRewards[0] = new AchievementReward();
            fakeData.Achievements[1].AchievementRewards[0].RewardQuantity = 100;
            fakeData.Achievements[1].AchievementRewards[1] = new AchievementReward();
            fakeData.Achievements[1].AchievementRewards[1].RewardQuantity = 110;

            fakeData.Achievements[1].CurrentProgress = 0f;

            fakeData.Achievements[2] = new Achievement();

            fakeData.Achievements[2].Title = "Ачивка2";
            fakeData.Achievements[2].Level = 2;
            fakeData.Achievements[2].NextLevelQuestMessage = "Забей предпльчья2";
            fakeData.Achievements[2].AchievementRewards = new AchievementReward[2];

            fakeData.Achievements[2].AchievementRewards[0] = new AchievementReward();
            fakeData.Achievements[2].AchievementRewards[0].RewardQuantity = 150;
            fakeData.Achievements[2].AchievementRewards[1] = new AchievementReward();
            fakeData.Achievements[2].AchievementRewards[1].RewardQuantity = 160;

            fakeData.Achievements[2].CurrentProgress = .5f;

            fakeData.Achievements[3] = new Achievement();

            fakeData.Achievements[3].Title = "Ачивка3";
            fakeData.Achievements[3].Level = 3;
            fakeData.Achievements[3].NextLevelQuestMessage = "Забей предпльчья3";
            fakeData.Achievements[3].AchievementRewards = new AchievementReward[2];

            fakeData.Achievements[3].AchievementRewards[0] = new AchievementReward();
            fakeData.Achievements[3].AchievementRewards[0].RewardQuantity = 170;
            fakeData.Achievements[3].AchievementRewards[1] = new AchievementReward();
            fakeData.Achievements[3].AchievementRewards[1].RewardQuantity = 180;

            fakeData.Achievements[3].CurrentProgress = 1;

            return fakeData;
        }
        #endregion
    }
}
