/*
 * Holds one material tile's widgets and ids. After Initialize, each button click raises
 * OnClickEvent with Id and Level as they stand at click time.
 */
using System;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class CraftMaterialView : MonoBehaviour
	{
		public Text TitleLabel;

		public Text QuantityLabel;

		public Image MaterialIcon;

		public Image BackImage;

		public Image GlowImage;

		public Button Button;

		public int Id;

		public int Level;

		private readonly OneListener<int, int> _onClickEvent = new OneListener<int, int>();

		public event Action<int, int> OnClickEvent
		{
			add { _onClickEvent.Add(value); }

			remove { _onClickEvent.Remove(value); }
		}

		/// <summary>
		/// Call once per tile: each call adds another button listener, so two calls make one click
		/// raise the event twice.
		/// </summary>
		public void Initialize()
		{
			if (Button != null)
				Button.onClick.AddListener(OnButtonClickEvent);
		}

		private void OnButtonClickEvent()
		{
			if (_onClickEvent != null)
				_onClickEvent.Invoke(Id, Level);
		}
	}
}
