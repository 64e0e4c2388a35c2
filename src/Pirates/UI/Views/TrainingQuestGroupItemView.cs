/*
 * Shows one titled group of quest rows inside a vertical layout. Rows come from a pool list shared
 * with other groups, or are instantiated from a prefab when the pool is empty. Each row's pick-up
 * and info clicks are re-raised through this group's own events with the row id. Initialize must
 * supply the pool before AddItem or Clear is used. Clear unhooks the rows and parks them back
 * under the pool object.
 */
namespace Pirates.UI.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class TrainingQuestGroupItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _groupTitle;
        [SerializeField]
        private GameObject _questItemPrefab;
        [SerializeField]
        private VerticalLayoutGroup _container;
        private GameObject _pool;
        private List<TrainingQuestItemView> _poolList;
        private List<TrainingQuestItemView> _viewList = new List<TrainingQuestItemView>();
        private readonly OneListener<int> _onPickUpClick = new OneListener<int>();
        private readonly OneListener<int> _questInfoClick = new OneListener<int>();

        public event Action<int> PICK_UP_CLICK
        {
            add
            {
                this._onPickUpClick.Add(value);
            }
            remove
            {
                this._onPickUpClick.Remove(value);
            }
        }

        public event Action<int> QUEST_INFO_CLICK
        {
            add
            {
                this._questInfoClick.Add(value);
            }
            remove
            {
                this._questInfoClick.Remove(value);
            }
        }

        /// <summary>
        /// Searches only rows currently taken by this group; returns null if none has the id.
        /// </summary>
        internal TrainingQuestItemView GetItemById(int _guideId)
        {
            return this._viewList.FirstOrDefault<TrainingQuestItemView>(temp => temp.Id.Equals(_guideId));
        }

        public void Initialize(GameObject pool, List<TrainingQuestItemView> poolList)
        {
            this._pool = pool;
            this._poolList = poolList;
        }

        public void SetBlockTitle(string value)
        {
            this._groupTitle.text = value;
        }

        /// <summary>
        /// A pooled row was already initialized when first created, so only newly instantiated rows
        /// get Initialize; calling it again would add a second button listener. SetParent with
        /// false keeps local layout values instead of world position.
        /// </summary>
        public TrainingQuestItemView AddItem()
        {
            TrainingQuestItemView item = null;
            if (this._poolList.Count > 0)
            {
                item = this._poolList.First<TrainingQuestItemView>();
                this._poolList.Remove(item);
            }
            if (item == null)
            {
                item = Instantiate<GameObject>(this._questItemPrefab).GetComponent<TrainingQuestItemView>();
                item.Initialize();
            }
            item.PICK_UP_CLICK += new Action<int>(this._onPickUpClick.Invoke);
            item.QUEST_INFO_CLICK += new Action<int>(this._questInfoClick.Invoke);
            this._viewList.Add(item);
            item.transform.SetParent(this._container.transform, false);
            return item;
        }

        /// <summary>
        /// Unsubscribes before returning rows to the shared list, so a row reused by another group
        /// raises only that group's events.
        /// </summary>
        public void Clear()
        {
            foreach (TrainingQuestItemView item in this._viewList)
            {
                item.PICK_UP_CLICK -= new Action<int>(this._onPickUpClick.Invoke);
                item.QUEST_INFO_CLICK -= new Action<int>(this._questInfoClick.Invoke);
                item.transform.SetParent(this._pool.transform, false);
                this._poolList.Add(item);
            }
            this._viewList.Clear();
        }
    }
}
