/*
 * Shop panel with a description and an update button. SetContent writes both texts, and a click on
 * the button raises CLICK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows.ShopGems.Placeholders
{
	public class RefreshActionPlaceholder : MonoBehaviour 
	{
		public event Action CLICK 
		{
			add {_clickListener.Add (value); }
			remove { _clickListener.Remove (value); }
		}

		private void Awake ()
		{
			if(updateButton)
			{
				// Awake runs once, so the listener's Invoke is bound a single time; with no button
				// assigned, CLICK never fires.
				updateButton.onClick.AddListener (_clickListener.Invoke);
			}
		}
		
		public string DescriptionText
		{
			get{ return _descriptionText.text; }
			set{ _descriptionText.text = value; }
		}
		
		public string UpdateText
		{
			get{ return updateText.text; }
			set{ updateText.text = value; }
		}

		public void SetContent(String description, String update)
		{
			UpdateText = update;
			DescriptionText = description;
		}

		[SerializeField]
		private Text _descriptionText;

		[SerializeField]
		private Text updateText;
		
		[SerializeField]
		private Button updateButton;

		private OneListener _clickListener = new OneListener();
	}
}
