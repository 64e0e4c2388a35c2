/*
 * Shows one news entry at a time from the NewsWindowData passed in when the window opens, starting
 * with IdSelectedNews. Forward and backward clicks step through the array, and each shown entry is
 * reported to NewsManager as read.
 */
using Pirates.UI.Views;
using Pirates.Managers;
using UnityEngine;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Mediators
{
    public class NewsWindowMediator : BaseWindowMediator<NewsWindowView>
	{
		[Injection.Inject]
		private NewsManager _newsManager;

		private UI.WindowsData.NewsWindowData _data;

		public override void Mediate (object value)
		{
			base.Mediate (value);

			if (!this.Target)
			{
				return;
			}

			this.Target.OnForwardClick += this.OnForwardClick;
			this.Target.OnBackwardClick += this.OnBackwardClick;
		}

		public override void UnMediate ()
		{
			base.UnMediate ();

			if (!this.Target)
			{
				return;
			}

			this.Target.OnForwardClick -= this.OnForwardClick;
			this.Target.OnBackwardClick -= this.OnBackwardClick;
		}

		public override void ShowStart ()
		{
			base.ShowStart ();

			if (!this.Target || this.Data == null)
			{
				Debug.LogFormat ("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
				return;
			}

			this._data = this.Data as UI.WindowsData.NewsWindowData;

			if (this._data == null || this._data.News.IsNullOrEmpty())
			{
				return;
			}

			// The first non-null entry whose id matches is shown; if none matches, the view keeps
			// its old content.
			for (int i = 0; i < this._data.News.Length; i++)
			{
				if (this._data.News[i] == null)
				{
					continue;
				}
				if (this._data.News[i].Id == this._data.IdSelectedNews)
				{
					this.SetData (i);
					break;
				}
			}
		}

		private void OnForwardClick(int id)
		{
			if (this._data == null || this._data.News.IsNullOrEmpty())
			{
				return;
			}
			// If the id is not found, GetNewsIndex gives -1; forward then shows index 0, and
			// backward gives -2, which SetData clamps to 0.
			int index = this.GetNewsIndex (id);
			index++;
			this.SetData (index);
		}

		private void OnBackwardClick(int id)
		{
			if (this._data == null || this._data.News.IsNullOrEmpty())
			{
				return;
			}
			int index = this.GetNewsIndex (id);
			index--;
			this.SetData (index);
		}

		private void SetData(int newsIndex)
		{
			// Clamping keeps the index in range, so at either end the same entry is shown again;
			// with 5 entries, index 5 becomes 4.
			newsIndex = Mathf.Clamp (newsIndex, 0, this._data.News.Length - 1);
			this.Target.SetContent (this._data.News [newsIndex]);
			// A null slot is still passed to the view, but it is not marked as read.
			if (this._newsManager != null && this._data.News[newsIndex] != null)
			{
				this._newsManager.ReadNew (this._data.News [newsIndex].Id);
			}
		}

		private int GetNewsIndex(int id)
		{
			if (this._data == null || this._data.News.IsNullOrEmpty())
			{
				return -1;
			}
			for (int i = 0; i < this._data.News.Length; i++)
			{
				if (this._data.News[i] == null)
				{
					continue;
				}
				if (this._data.News[i].Id == id)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
