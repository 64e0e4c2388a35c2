/*
 * Statistics sub-item with icon, name and value fields and an info button. The button is connected
 * to InfoClickEvent's listener while the object is enabled and disconnected on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Pirates.UI.Views
{
	public class StatisticsAccountSubItemView : MonoBehaviour 
	{
		[SerializeField]
		private Image _imgIcon;
		[SerializeField]
		private Text _txtName;
		[SerializeField]
		private Text _txtValue;
		[SerializeField]
		private Button _btnInfo;

		private readonly OneListener _infoClickEventListener = new OneListener();
		public event Action InfoClickEvent
		{
			add { _infoClickEventListener.Add(value); }
			remove { _infoClickEventListener.Remove(value); }
		}

		void OnEnable()
		{
			this.AddClickListener(_btnInfo, _infoClickEventListener);
		}

		/// <summary>
		/// Disconnects the same pair that OnEnable connected.
		/// </summary>
		void OnDisable()
		{
			this.RemoveClickListener(_btnInfo, _infoClickEventListener);
		}
	}
}
