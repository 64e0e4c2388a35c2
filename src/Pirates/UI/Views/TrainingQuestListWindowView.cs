/*
 * Holds the window's serialized parts: a recommended block, four quest group blocks, the scroll
 * area and the pool object. Its list of pooled rows starts empty and is passed by reference to all
 * four groups, so they draw rows from and return rows to the same list. Rows that are not in use
 * are parented under MainPool.
 */
namespace Pirates.UI.Views
{
    using Pirates.UI.Mediator;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TrainingQuestListWindowView : BaseWindowView
    {
        [SerializeField]
        private TrainingRecommendedQuestView _recommendedItemBlockView;
        [SerializeField]
        private TrainingQuestGroupItemView _completedQuestsBlockView;
        [SerializeField]
        private TrainingQuestGroupItemView _counstructBlockView;
        [SerializeField]
        private TrainingQuestGroupItemView _knowlageBlockView;
        [SerializeField]
        private TrainingQuestGroupItemView _troopsBlockView;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private GameObject _mainPool;
        /// <summary>
        /// Created per view instance; the groups add to it in Clear and take from it in AddItem.
        /// </summary>
        private List<TrainingQuestItemView> _poolList = new List<TrainingQuestItemView>();

        public ScrollRect ScrollRect
        {
            get
            {
                return this._scrollRect;
            }
        }

        public GameObject MainPool
        {
            get
            {
                return this._mainPool;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, which is what lets the groups share pooled rows.
        /// </summary>
        public List<TrainingQuestItemView> PoolList
        {
            get
            {
                return this._poolList;
            }
        }

        public TrainingRecommendedQuestView RecommendedBlock
        {
            get
            {
                return this._recommendedItemBlockView;
            }
        }

        public TrainingQuestGroupItemView CompletedBlock
        {
            get
            {
                return this._completedQuestsBlockView;
            }
        }

        public TrainingQuestGroupItemView CountsructBlock
        {
            get
            {
                return this._counstructBlockView;
            }
        }

        public TrainingQuestGroupItemView KnowlageBlock
        {
            get
            {
                return this._knowlageBlockView;
            }
        }

        public TrainingQuestGroupItemView TroopsBlock
        {
            get
            {
                return this._troopsBlockView;
            }
        }
    }
}
