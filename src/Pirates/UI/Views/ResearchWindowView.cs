/*
 * Holds the research rows and relays their clicks. SetData reuses row views already under the
 * container, creates extra ones from the prefab, destroys leftovers, and registers each row in
 * _collection under its entry key. The per-key update methods look rows up there and do nothing
 * for an unknown key. Row OnClick and OnSpeedUp are re-raised as OnItemClick and OnSpeedUpClick.
 */
using System;
using System.Collections.Generic;
using MVC;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ResearchWindowView : BaseWindowView, IDisposable
	{
		[SerializeField] private GameObject _prefab;
		[SerializeField] private VerticalLayoutGroup _container;
		private List<ResearchWindowItemView> list;

		private readonly OneListener<string> _onItemClick = new OneListener<string>();
		private readonly OneListener<string> _onSpeedUpClick = new OneListener<string>();
        private Dictionary<string, ResearchWindowItemView> _collection = new Dictionary<string, ResearchWindowItemView>();

		public event Action<string> OnItemClick
		{
			add { _onItemClick.Add(value); }
			remove { _onItemClick.Remove(value); }
		}

		public event Action<string> OnSpeedUpClick
		{
			add { _onSpeedUpClick.Add(value); }
			remove { _onSpeedUpClick.Remove(value); }
		}

		internal ResearchWindowItemView GetItemByCategory(string category)
		{
			ResearchWindowItemView result = null;
			_collection.TryGetValue(category, out result);
			return result;
		}
		
		/// <summary>
		/// Reused rows have their handlers removed before the handlers are re-added, so each row
		/// holds one subscription. For example, 3 existing rows and 5 entries reuse 3 and create 2,
		/// while 5 existing rows and 3 entries destroy the last 2.
		/// </summary>
		public void SetData(ResearchListItemEntity[] data)
		{
			var existingViews = _container.GetComponentsInChildren<ResearchWindowItemView>();
			var listItemViews = new List<ResearchWindowItemView>(existingViews);

		    _collection.Clear();
		    int i = 0;
		    for (; i < data.Length; i++)
		    {
				// A newly created row skips the unsubscribe and Dispose steps because it has no
				// handlers or old data yet.
				if (listItemViews.Count <= i)
				{
					var itemObject = Instantiate(_prefab);
					if (itemObject != null)
					{
						var itemView = itemObject.GetComponent<ResearchWindowItemView>();
						if (itemView != null)
						{
							itemView.transform.SetParent(_container.transform, false);
							listItemViews.Add(itemView);
						}
						else
						{
							Log.Exception(new NullReferenceException());
							continue;
						}
					}
				}
				else
				{
					listItemViews[i].OnClick -= OnClickItem;
					listItemViews[i].OnSpeedUp -= OnSpeedUpItem;
					listItemViews[i].Dispose();
				}

		        // A repeated key does not throw: the later row replaces the earlier one in the
		        // lookup, so updates for that key reach only the last row.
		        if (_collection.ContainsKey(data[i].Key))
		        {
		            _collection[data[i].Key] = listItemViews[i];
		        }
		        else
		        {
		            _collection.Add(data[i].Key, listItemViews[i]);
		        }
				listItemViews[i].SetData(data[i]);
				listItemViews[i].OnClick += OnClickItem;
				listItemViews[i].OnSpeedUp += OnSpeedUpItem;
			}

			// i now equals data.Length, so only the existing views beyond the entry count are
			// destroyed.
			for (; i < existingViews.Length; i++)
			{
				Destroy(existingViews[i].gameObject);
			}
		}
		
	    /// <summary>
	    /// Empty; the mediator calls it on hide, and the rows stay under the container for the next
	    /// SetData to reuse.
	    /// </summary>
	    public void Dispose()
	    {
	    }

		public void UpdateTime(string key, string progressLabel, float progressValue)
		{
			ResearchWindowItemView item;
			_collection.TryGetValue(key, out item);
			if (item != null)
			{
				item.ProgressText = progressLabel;
				item.ProgressValue = progressValue;
			}
		}

		public void ButtonText(string key, string text)
		{
			ResearchWindowItemView item;
			_collection.TryGetValue(key, out item);
			if (item != null)
			{
				item.ButtonText = text;
			}
		}

		public void ButtonSprite(string key, AsyncSprite value)
		{
			ResearchWindowItemView item;
			_collection.TryGetValue(key, out item);
			if (item != null)
			{
				item.ButtonSprite = value;
			}
		}

		public void ButtonGrayscaled(string key, bool value)
		{
			ResearchWindowItemView item;
			_collection.TryGetValue(key, out item);
			if (item != null)
			{
				item.ButtonGrayscaled = value;
			}
		}

		/// <summary>
		/// Hides the row's speed-up button and progress block but leaves the row in the lookup, so
		/// later updates still reach it.
		/// </summary>
		public void ClearResearch(string key)
		{
			ResearchWindowItemView item;
			_collection.TryGetValue(key, out item);
			if (item != null)
			{
				item.ShowButton = false;
				item.ShowProgress = false;
            }
		}

        public void UpdateLevelCounter(string key, string text)
        {
            ResearchWindowItemView item;
            _collection.TryGetValue(key, out item);
            if (item != null)
            {
                item.RibbonText = text;
            } 
        }

		private void OnClickItem(string value)
		{
			_onItemClick.Invoke(value);
		}

		private void OnSpeedUpItem(string value)
		{
			_onSpeedUpClick.Invoke(value);
		}
	}
}
