/*
 * Fills the rewards popup with one instantiated row per non-null reward. SetContent counts the
 * usable rewards and shows a warning when there are none. Otherwise it creates rows under the
 * wrapper and picks between a fixed layout and a scrolling list by count. CleanContent destroys
 * the rows and hides the warning. SetContent does not remove earlier rows, so CleanContent is what
 * keeps repeated calls from stacking items.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Pirates.RewardsPopUp;
using System.Collections.Generic;

namespace Pirates.UI.Views
{
    public class RewardsPopUpView : BaseWindowView
    {
        [SerializeField]
        private Text _textWarning;

        [SerializeField]
        private RewardScrollItemView _scrollItemPrefab;

        [SerializeField]
        private GameObject _scrollItemWrapper;

        [SerializeField]
        private VerticalLayoutGroup _layoutGroup;

        [SerializeField]
        private LayoutElement _layoutElement;

        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// Rows created by AddScrollItem, tracked so CleanContent can destroy them.
        /// </summary>
        private List<RewardScrollItemView> _rewards = new List<RewardScrollItemView>();

        private void Awake()
        {
            if (_textWarning)
                _textWarning.gameObject.SetActive(false);
        }

        public void SetContent(RewardsData data)
        {
            if (data == null || data.Rewards == null)
            {
                Debug.LogFormat("<color=olive><size={0}><b>{1}</b></size></color>", 15,
                    "data is null");
                return;
            }

            if (_layoutGroup)
                _layoutGroup.enabled = true;

            int tempCount = 0;
            foreach (var reward in data.Rewards)
            {
                if (reward == null)
                    continue;

                tempCount++;
            }
            if (_textWarning)
                _textWarning.gameObject.SetActive(tempCount == 0);

            // With no usable rewards, only the warning is shown and no rows are created.
            if (tempCount == 0)
            {
                return;
            }

            // Fewer than four rows use the layout group with scrolling off; four or more switch to
            // the scroll view and layout element. Example: 3 rewards keep the layout group on,
            // while 5 turn it off.
            bool setActiveLayoutElements = tempCount < 4;

            foreach (var reward in data.Rewards)
            {
                if(reward == null)
                    continue;

                AddScrollItem(reward);
            }

            if (_scrollRect)
                _scrollRect.enabled = !setActiveLayoutElements;

            if (_layoutGroup)
                _layoutGroup.enabled = setActiveLayoutElements;
            if (_layoutElement)
                _layoutElement.enabled = !setActiveLayoutElements;
        }

        public void CleanContent()
        {
            if (_textWarning)
                _textWarning.gameObject.SetActive(false);

            foreach (var reward in _rewards)
            {
                if (reward == null)
                    continue;
                
                // Rows are destroyed immediately rather than at the end of the frame, so they are
                // gone before new content is added.
                PullObj(reward.gameObject);
            }
            _rewards.Clear();
        }

        private void AddScrollItem(Reward reward)
        {
            if (reward == null)
                return;

            var obj = GetObj(_scrollItemPrefab);

            obj.gameObject.SetActive(true);
            obj.gameObject.SetParent(_scrollItemWrapper);
            // Scale is reset to one after the row is reparented to the wrapper.
            obj.gameObject.transform.localScale = Vector3.one;
            obj.SetData(reward);
            _rewards.Add(obj);
        }

        private T GetObj<T>(T prefab)
            where T : UnityEngine.Object
        {
            return Instantiate(prefab);
        }

        private void PullObj<T>(T obj)
            where T : UnityEngine.Object
        {
            DestroyImmediate(obj);
        }
    }
}
