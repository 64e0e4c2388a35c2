/*
 * Lists news entries: for each non-null entry it takes one NewsItemView instance, fills it,
 * parents it under the wrapper and forwards its click ids through OnItemClick. Each SetData first
 * unsubscribes all earlier rows and returns them to the pool.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
	public class NewsListWindowView : BaseWindowView
	{
		[SerializeField]
		private GameObject _itemWraper;
		[SerializeField]
		private NewsItemView _newsItemPrefab;
		[SerializeField]
		private GameObject _loadingPreloader;

		public event Action<int> OnItemClick;

		private List<NewsItemView> _items = new List<NewsItemView>();

		private void OnItemClickHandler(int id)
		{
			if (this.OnItemClick != null)
			{
				this.OnItemClick (id);
			}
		}

		public void SetActivePreloader(bool flag)
		{
			if (this._loadingPreloader)
			{
				this._loadingPreloader.SetActive (flag);
			}
		}

		public void SetData(UI.WindowsData.NewsWindowData news)
		{
			this.ClearContent ();

			// Empty data clears the rows but does not turn off the preloader.
			if (news == null || news.News.IsNullOrEmpty())
			{
				return;
			}

			this.SetActivePreloader (false);

			foreach (var n in news.News)
			{
				if (n == null)
				{
					continue;
				}

				var item = this.GetItem ();

				if (!item)
				{
					continue;
				}
				item.SetData (n);
				// The false argument keeps the item's local layout rather than its world position.
				item.transform.SetParent (this._itemWraper.transform, false);
				// ClearContent removes this handler before the row goes back to the pool, so a
				// reused row does not raise its click twice.
				item.OnItemClick += this.OnItemClickHandler;
			}
		}

		private NewsItemView GetItem()
		{
			if (!this._newsItemPrefab)
			{
				return null;
			}

			var item = this._newsItemPrefab.GetInstance();
            // Every created instance is tracked so the next ClearContent can return it.
            this._items.Add(item);
            return item;
        }

		private void ClearContent()
		{
			foreach (var newsItemView in this._items)
			{
				if (!newsItemView)
				{
					continue;
				}
				newsItemView.OnItemClick -= this.OnItemClickHandler;
                newsItemView.PutInPool();
			}
			this._items.Clear();
		}
	}
}
