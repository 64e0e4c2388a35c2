/*
 * Drives the news list window. On show it turns on the preloader and asks NewsManager for news;
 * the manager's Change event delivers summaries that DataConverter turns into NewsWindowData with
 * localized text and sprites, and the view renders them. Sprites that are not available at once
 * are loaded asynchronously and re-render the list when they arrive; they are flagged so HideStart
 * can unload them. Clicking an item stores its id on the shared data and opens the single-news
 * window with that same data object.
 */
using System.Collections.Generic;
using Core;
using Pirates.UI.Views;
using Net;
using Pirates.Managers;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Mediators
{
    public class NewsListWindowMediator : BaseWindowMediator<NewsListWindowView>
	{
		[Injection.Inject]
		private NewsManager _newsManager;

		[Injection.Inject]
		private LocalizationManager _localizationManager;

        [Injection.Inject]
        private ISpriteManager _spriteManager;

        [Injection.Inject]
        private LoadSpritesManager _loadSpritesManager;

		private UI.WindowsData.NewsWindowData _data;

		public override void Mediate (object value)
		{
			base.Mediate (value);
			// Each subscription made here is removed in UnMediate, so repeated mediation does not
			// stack handlers.
			if (this.Target)
			{
				this.Target.OnItemClick += this.OnItemClick;
			}
			if (this._newsManager != null)
			{
				this._newsManager.Change += this.NewsManagerChange;
			}
		}

		public override void UnMediate ()
		{
			base.UnMediate ();

			if (this.Target)
			{
				this.Target.OnItemClick -= this.OnItemClick;
			}
			if (this._newsManager != null)
			{
				this._newsManager.Change -= this.NewsManagerChange;
			}
		}

		public override void ShowStart ()
		{
			base.ShowStart ();

			this.Target.SetActivePreloader (true);

			if (this._newsManager)
			{
				this._newsManager.SendGetNewsRequest ();
			}

			if (this.Target != null &&  this._localizationManager != null)
			{
				this.Target.TitleLabel = this._localizationManager.Get ("news");
			}
		}
		
		public override void HideStart ()
		{
			base.HideStart ();
            // There is nothing to unload when no data was converted or no loader exists.
            if (this._data == null || this._data.News.IsNullOrEmpty() || this._loadSpritesManager == null)
            {
                return;
            }

            // When this window hides because the single-news window is now current, that window
            // shows the same NewsData sprites, so unloading is skipped.
            if (this._windowManager != null && this._windowManager.CurrentWindow == WindowId.NEWS_WINDOW)
            {
                return;
            }

            foreach (var newsData in this._data.News)
            {
                if (!newsData)
                {
                    continue;
                }
                // Only sprites that came from LoadSpritesManager are flagged and unloaded; sprites
                // returned by the sprite manager are left alone.
                if (newsData.ImageNeedToDestroy)
                {
                    this._loadSpritesManager.UnLoadImage(newsData.Image);
                }
                if (newsData.ImageSmallNeedToDestroy)
                {
                    this._loadSpritesManager.UnLoadImage(newsData.ImageSmall);
                }
            }
		}

		private void NewsManagerChange(List<NewSummary> news)
		{
			// This may be null, when the list is empty or a manager is missing; the view's SetData
			// then clears its rows and leaves the preloader on.
			this._data = this.DataConverter (news);
			this.Target.SetData (this._data);
		}

		private void OnItemClick(int id)
		{
			if (this._data == null || this._data.News.IsNullOrEmpty())
			{
				return;
			}

			// NewsWindowMediator.ShowStart looks up this id to choose the entry it shows first.
			this._data.IdSelectedNews = id;
            this._windowManager.Open(WindowId.NEWS_WINDOW
                              , this._data
                              , new PathWindow()
                              {
                                    Id = this.Id,
                                    data = this._data
                              });
		}
        
		private UI.WindowsData.NewsWindowData DataConverter(List<NewSummary> news)
		{
			if (news.IsNullOrEmpty() || this._spriteManager == null || this._localizationManager == null)
			{
				return null;
			}

			var data = new UI.WindowsData.NewsWindowData();
			// The array has one slot per summary; null summaries leave null slots, which both news
			// views skip.
			data.News = new  UI.WindowsData.NewsData[news.Count];

			for (int i = 0; i < news.Count; i++)
			{
				if (news[i] == null)
				{
					continue;
				}
				data.News[i] = new UI.WindowsData.NewsData();
				data.News[i].Id = news[i].id;

				data.News[i].ImageSmall = this._spriteManager.GetSyncSprite(news[i].imageSmall, true);
			    data.News[i].ImageSmallNeedToDestroy = false;
                // A per-iteration copy is captured because the callbacks may run after the loop,
                // when i would already equal news.Count.
                int index = i;
			    // A fallback load starts only when the sprite manager returned no sprite for the
			    // small image.
			    if (!data.News[i].ImageSmall && this._loadSpritesManager)
			    {
			        this._loadSpritesManager.LoadImage(news[i].imageSmall, (sprite) =>
			        {
			           // The loaded sprite is written into its own slot, flagged for unloading,
			           // and the whole list is re-rendered from _data.
			           data.News[index].ImageSmall = sprite;
                       data.News[index].ImageSmallNeedToDestroy = true;
                       Target.SetData(_data);
			        });
			    }

				data.News[i].Name = this._localizationManager.Get(news[i].name);

				data.News[i].DescriptionShort = this._localizationManager.Get(news[i].descriptionShort);
                
				data.News[i].Image = this._spriteManager.GetSyncSprite(news[i].image, true);
			    data.News[i].ImageNeedToDestroy = false;
			    // The same fallback is used for the full-size image, with its own unload flag.
			    if (!data.News[i].Image && this._loadSpritesManager)
			    {
			        this._loadSpritesManager.LoadImage(news[i].image, (sprite) =>
			        {
			            data.News[index].Image = sprite;
			            data.News[index].ImageNeedToDestroy = true;
			            Target.SetData(_data);
			        });
			    }

				data.News[i].NameShort = this._localizationManager.Get(news[i].nameShort);

				data.News[i].Description = this._localizationManager.Get(news[i].description);

				data.News[i].Date = news[i].date;
                
                data.News[i].IsRead = news[i].isRead;
            }

			return data;
		}
	}
}
