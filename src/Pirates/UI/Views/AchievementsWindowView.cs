/*
 * Window view that builds one AchievementScrollItem per achievement under the scroll wrapper and
 * relays each row's reward click outward through OnGetRewardClick. SetContent adds rows without
 * removing earlier ones, so the caller clears first with CleanContent. CleanContent unsubscribes
 * and destroys the rows this view created.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class AchievementsWindowView : BaseWindowView
    {
        #region Variables
        public event Action<Achievement> OnGetRewardClick
        {
            add { _onAchieveGet.Add(value); }
            remove { _onAchieveGet.Remove(value); }
        }

        private readonly OneListener<Achievement> _onAchieveGet = new OneListener<Achievement>();

        [SerializeField] private AchievementScrollItem _scrollItemPrefab;
        [SerializeField] private GameObject _scrollWrapper;

        List<AchievementScrollItem> _achievements = new List<AchievementScrollItem>();
        #endregion

        #region Methods
        /// <summary>
        /// Null or empty data only logs and returns; a missing wrapper or prefab returns silently;
        /// null achievements are skipped.
        /// </summary>
        public void SetContent(AchievementsWindowData data)
        {
            if (data == null || data.Achievements == null || data.Achievements.Length == 0)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null or empty");
                return;
            }
            if (!_scrollWrapper || !_scrollItemPrefab)
                return;

            foreach (var achievement in data.Achievements)
            {
                if (achievement == null)
                    continue;

                var temp = GetObj(_scrollItemPrefab);

                if (!temp)
                    continue;
                // The click handler is attached before Achievement is set. The row is parented and
                // activated after its content has been filled.
                temp.OnGetRewardButtonClick += OnGetRewardButtonClick;
                temp.Achievement = achievement;
                temp.gameObject.SetParent(_scrollWrapper);
                temp.gameObject.SetActive(true);
                temp.transform.localScale = Vector3.one;
                _achievements.Add(temp);
            }
        }

        /// <summary>
        /// Each row is unsubscribed from the click relay and has its reward views destroyed. Then
        /// its whole GameObject is destroyed immediately.
        /// </summary>
        public void CleanContent()
        {
            foreach (var achievement in _achievements)
            {
                if (achievement == null)
                    continue;

                achievement.OnGetRewardButtonClick -= OnGetRewardButtonClick;
                achievement.ClearContent();
                PullObj(achievement.gameObject);
            }
        }

        private void OnGetRewardButtonClick(Achievement achievement)
        {
            _onAchieveGet.Invoke(achievement);
        }

        private T GetObj<T>(T prefab) where T : UnityEngine.Object
        {
            return Instantiate(prefab);
        }

        private void PullObj<T>(T obj) where T : UnityEngine.Object
        {
            DestroyImmediate(obj);
        }
        #endregion
    }
}
