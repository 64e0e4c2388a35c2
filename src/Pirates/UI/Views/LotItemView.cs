/*
 * Shows one LotItemEntity and reports clicks on it. Every serialized reference is checked before
 * use, so one prefab can leave out the icon, texts, button or background. SetContent keeps the
 * entity's ItemLevelCount. The button click, wired in Awake, raises CLICK with that value and this
 * object's RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Common.Data;

namespace Pirates.UI.Views
{
	public class LotItemView : MonoBehaviour
	{
		public event Action<ItemLevelCount, RectTransform> CLICK 
		{
			add {_clickListener.Add (value); }
			remove { _clickListener.Remove (value); }
		}

		private void Awake()
		{
			// With no button assigned, the view never raises CLICK.
			if(_button)
			{
				_button.onClick.AddListener (ClickHandler);
			}
		}

		private void ClickHandler()
		{
			_clickListener.Invoke (_itemLevelCount, transform as RectTransform);
		}
		
		public void SetContent (Pirates.UI.Entity.LotItemEntity entity)
		{
			if(_icon)
			{
				AsyncImageUtils.SetSprite (_icon,entity.Sprite);
			}
			
			if(_countText)
			{
				_countText.text = entity.Count;
			}
			
			if(_percentText)
			{
				_percentText.text = entity.Value;
			}
			
			_name = entity.ItemName;
			
			if(_percentText)
			{
				// Hides the text objects whose strings are null or empty; for example, an item
				// with Count "" shows no count label at all.
				_percentText.gameObject.SetActive(!string.IsNullOrEmpty(entity.Value));
			}

			if(_countText)
			{
				_countText.gameObject.SetActive(!string.IsNullOrEmpty(entity.Count));
			}
			
			_itemLevelCount = entity.ItemLevelCount;
			
			// The background changes only when the entity supplies one; otherwise the sprite from
			// earlier content stays.
			if(_backgroundImage && entity.BackgroundSprite != null)
			{
				AsyncImageUtils.SetSprite (_backgroundImage,entity.BackgroundSprite);
			}
		}
		
		[SerializeField]
		private Text _countText;
		
		[SerializeField]
		private Text _percentText;
		
		[SerializeField]
		private ImageOverride _icon;
		
		[SerializeField]
		private Button _button;
		
		[SerializeField]
		private Image _backgroundImage;
		
		private string _name;
		
		private ItemLevelCount _itemLevelCount;
		
		private OneListener<ItemLevelCount, RectTransform> _clickListener = new OneListener<ItemLevelCount, RectTransform>();
	}
}
