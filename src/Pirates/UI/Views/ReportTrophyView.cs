/*
 * Trophy cell. SetData pushes an entity's icon, background, time and count into the widgets and
 * keeps the entity. A button tap then raises OnItemClick with the entity's id, level and quantity
 * plus this cell's RectTransform. Dispose blanks the visuals, and Destroy removes the whole game
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Common.Data;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class ReportTrophyView : MonoBehaviour, IDisposable
	{
		/// <summary>
		/// Backing store for OnItemClick. The event's add and remove only forward to it.
		/// </summary>
		private OneListener<ItemLevelCount, RectTransform> _onItemClick = new OneListener<ItemLevelCount, RectTransform>();
		public event Action<ItemLevelCount, RectTransform> OnItemClick
		{
			add { _onItemClick.Add(value); }
			remove { _onItemClick.Remove(value); }
		}
		
		[SerializeField] Text _countText;
		[SerializeField] Text _timeText;
		[SerializeField] ImageOverride _iconImage;
		[SerializeField] ImageOverride _backgroundImage;
		[SerializeField] Button _itemButton;
		
		ReportTrophyEntity _data;
		
		/// <summary>
		/// The data must not be null, because its fields are read before anything else. It is
		/// stored after the visuals so clicks can report it.
		/// </summary>
		public void SetData(ReportTrophyEntity data)
		{
			IconSprite = data.IconSprite;
			BackgroundSprite = data.BackgroundSprite;
			Time = data.Time;
			Count = data.Count;

			_data = data;
		}
		
		#region Properties
		public AsyncSprite IconSprite
		{
			get
			{
				// Returns null when no image is assigned. The setter then does nothing.
				return null == _iconImage ? null : _iconImage.GetSprite();
			}
			set
			{
				if (_iconImage != null)
					_iconImage.SetSprite(value);
			}
		}
		
		public AsyncSprite BackgroundSprite
		{
			get
			{
				return null == _backgroundImage ? null : _backgroundImage.GetSprite();
			}
			set
			{
				if (_backgroundImage != null)
					_backgroundImage.SetSprite(value);
			}
		}
		
		public string Count
		{
			get { return _countText ? _countText.text : string.Empty; }
			set 
			{
				if (_countText)
					_countText.text = value;
			}
		}
		
		public string Time
		{
			get { return _timeText ? _timeText.text : string.Empty; }
			set 
			{
				if (_timeText)
					_timeText.text = value;
			}
		}
		#endregion
		
		void Start()
		{
			if (_itemButton)
				_itemButton.onClick.AddListener(OnItemClickHander);
		}
		
		void OnDestroy()
		{
			if (_itemButton)
				_itemButton.onClick.RemoveAllListeners();
		}
		
		void OnItemClickHander()
		{
			// Taps are ignored before SetData or when no icon image is assigned.
			if (!_iconImage || _data == null)
				return;

			_onItemClick.Invoke(new ItemLevelCount { id = _data.Id, level = _data.Level, count = _data.Quantity}, transform as RectTransform);
		}
		
		/// <summary>
		/// Clears only the visuals. _data is kept, so a later tap still reports the previous item.
		/// </summary>
		public void Dispose()
		{
			IconSprite = null;
			BackgroundSprite = null;
			Time = string.Empty;
			Count = string.Empty;
		}
		
		public void Destroy()
		{
			// Destroys the whole game object, not just this component.
			DestroyObject(gameObject);
		}
	}
}
