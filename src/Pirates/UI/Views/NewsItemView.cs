/*
 * One row of the news list. It shows the date, short title, short description and small image of a
 * NewsData, and raises OnItemClick with the entry's id when its button is pressed. The button
 * listener is added in Start and removed in OnDestroy.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

namespace Pirates.UI.Views
{
	public class NewsItemView : MonoBehaviour
	{
		[SerializeField]
		private Text _newsData;
		[SerializeField]
		private Text _newsTitle;
		[SerializeField]
		private Text _newsDescription;
		[SerializeField]
		private Image _newsIcon;
		[SerializeField]
		private Button _newsButton;

		private UI.WindowsData.NewsData _data;

		public event Action<int> OnItemClick;

		private void OnItemClickHandler()
		{
			// Before any SetData the row holds no data, so a click raises nothing.
			if (this.OnItemClick != null && this._data != null)
			{
				this.OnItemClick (this._data.Id);
			}
		}

		public void SetData(UI.WindowsData.NewsData data)
		{
			// When data tests false, the row keeps its earlier content and id.
			if (!data)
			{
				return;
			}
			this._data = data;
			if (this._newsData)
			{
				this._newsData.text = data.Date;
			}
			if (this._newsTitle)
			{
				this._newsTitle.text = data.NameShort;
			}
			if (this._newsDescription)
			{
				this._newsDescription.text = data.DescriptionShort;
			}
			// The icon is replaced only when a small image exists, so a pooled row keeps its
			// previous sprite until the new one arrives.
			if (this._newsIcon && data.ImageSmall)
			{
				this._newsIcon.sprite = data.ImageSmall;
			}
		}

		private void Start()
		{
			if (this._newsButton)
			{
				this._newsButton.onClick.AddListener (this.OnItemClickHandler);
			}
		}

		private void OnDestroy()
		{
			if (this._newsButton)
			{
				this._newsButton.onClick.RemoveListener (this.OnItemClickHandler);
			}
		}
	}
}
