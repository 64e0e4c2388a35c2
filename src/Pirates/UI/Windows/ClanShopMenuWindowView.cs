/*
 * Clan shop menu view with a description and three buttons. Each button's clicks pass through its
 * own OneListener to the SHOP, CATALOGE or HISTORY event. SetContent fills the four labels from a
 * ClanShopMenuEntity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Clan shop menu window
	/// </summary>
	public class ClanShopMenuWindowView : global::Pirates.UI.Views.BaseWindowView
	{
		[SerializeField]
		private Text _descriptionText;
		[SerializeField]
		private Text _shopText;
		[SerializeField]
		private Text _catalogeText;
		[SerializeField]
		private Text _historyPurchaseText;
		
		[SerializeField]
		private Button _shopButton;
		[SerializeField]
		private Button _catalogeButton;
		[SerializeField]
		private Button _historyButton;
	
		
		private OneListener _shopListener = new OneListener();
		
		private OneListener _catalogeListener = new OneListener();
		
		private OneListener _historyListener = new OneListener();
		
		/// <summary>
		/// The event accessors store handlers in the matching listener rather than in a delegate
		/// field, so the one-time button wiring in Awake reaches whichever handlers are registered
		/// at click time.
		/// </summary>
		public event Action SHOP
		{
			add
			{
				_shopListener.Add(value);
			}
			remove
			{
				_shopListener.Remove(value);
			}
		}
		
		public event Action CATALOGE
		{
			add
			{
				_catalogeListener.Add(value);
			}
			remove
			{
				_catalogeListener.Remove(value);
			}
		}
		
		public event Action HISTORY
		{
			add
			{
				_historyListener.Add(value);
			}
			remove
			{
				_historyListener.Remove(value);
			}
		}
	
		/// <summary>
		/// A button left unassigned in the inspector tests false and gets no wiring.
		/// </summary>
		void Awake()
		{
			if (_shopButton)
			{
				_shopButton.onClick.AddListener(_shopListener.Invoke);
			}
			if (_catalogeButton)
			{
				_catalogeButton.onClick.AddListener(_catalogeListener.Invoke);
			}
			if (_historyButton)
			{
				_historyButton.onClick.AddListener(_historyListener.Invoke);
			}
		}
		
		public void SetContent(ClanShopMenuEntity entity)
		{
			if (_descriptionText)
			{
				_descriptionText.text = entity.Description;
			}
			if (_shopText)
			{
				_shopText.text = entity.Shop;
			}
			if (_catalogeText)
			{
				_catalogeText.text = entity.Cataloge;
			}
			if (_historyPurchaseText)
			{
				_historyPurchaseText.text = entity.History;
			}
		}
	}
}
