/*
 * One row in a scrolling gem shop list. SetContent copies the strings and icon of a BaseLotEntity
 * into the serialized Text and Image fields and keeps its PurchaseId. Awake ties the buy button to
 * ClickHandler, which raises CLICK with that stored id. As a dynamic scroll item it reports a
 * fixed height and exposes its Row and RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class BaseLotPlaceholder : MonoBehaviour, IDynamicScrollItem
	{
		public event Action<Int32> CLICK 
		{
			add {_clickListener.Add (value); }
			remove { _clickListener.Remove (value); }
		}

		public string GemsText
		{
			get{ return gemsText.text; }
			set{ gemsText.text = value; }
		}

		public string FreeText
		{
			get{ return freeText.text; }
			set{ freeText.text = value; }
		}

		public string PriceText
		{
			get{ return priceText.text; }
			set{ priceText.text = value; }
		}

		public string BestOfferText
		{
			get{ return bestOfferText.text; }
			set{ bestOfferText.text = value; }
		}

		public AsyncSprite IconImage
		{
			set{ AsyncImageUtils.SetSprite(iconImage, value); }
		}

		public string BuyText
		{
			get{ return buyText.text; }
			set{ buyText.text = value; }
		}

		public void SetContent (Pirates.UI.Windows.ShopGems.Placeholders.BaseLotEntity baseLotEntity)
		{
			GemsText = baseLotEntity.Gems;
			FreeText = baseLotEntity.BonusGems;
			PriceText = baseLotEntity.Price;
			BestOfferText = baseLotEntity.BestOfferLocal;
			IconImage = baseLotEntity.Icon;
			BuyText = baseLotEntity.BuyLocal;
			// Must be stored here because ClickHandler reads the field, not the entity; a reused
			// row reports whatever id its last SetContent gave it.
			PurchaseId = baseLotEntity.PurchaseId;
		}

		private void Awake ()
		{
			buyButton.onClick.AddListener (ClickHandler);
		}
			
		private void ClickHandler ()
		{
			_clickListener.Invoke (PurchaseId);
		}

		/// <summary>
		/// Constant 243 whatever the content, so every row takes the same space in the scroller.
		/// </summary>
		public Single Height
		{ 
			get{ return 243; }
		}

		public Int32 Row 
		{
			get;
			set; 
		}

		public RectTransform RectTransform 
		{ 
			get { return transform as RectTransform;} 
		}

		[SerializeField]
		private Text gemsText;

		[SerializeField]
		private Text freeText;
		
		[SerializeField]
		private Text priceText;
		
		[SerializeField]
		private Text bestOfferText;
		
		[SerializeField]
		private Text buyText;

		[SerializeField]
		private Button buyButton;

		[SerializeField]
		private Image iconImage;
		
		public Int32 PurchaseId;

		/// <summary>
		/// Backs the CLICK event accessors; ClickHandler invokes it.
		/// </summary>
		private OneListener<Int32> _clickListener = new OneListener<Int32> ();
	}
}
