using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Remove island popup window view.
	/// </summary>
	public class RemoveIslandPopupWindowView : Pirates.UI.Views.BaseWindowView
	{
		/// <summary>
		/// Occurs when click on clear button.
		/// </summary>
		public event Action CLEAR_CLICK
		{
			add { _clearClick.Add(value); }
			remove { _clearClick.Remove(value); }
		}

		#region Inspector variables
		
#pragma warning disable

		[SerializeField]
		private Text _description;
		[SerializeField]
		private ButtonLabel _clearButton;
		
#pragma warning restore

		#endregion

		#region Custom variables

		/// <summary>
		/// Initialize wires the clear button straight to this listener. It should be called once
		/// per view, since every call adds another button listener.
		/// </summary>
		private readonly OneListener _clearClick = new OneListener();

		#endregion

		/// <summary>
		/// Initialize view.
		/// </summary>
		public void Initialize()
		{
			_clearButton.onClick.AddListener(_clearClick.Invoke);
		}

		/// <summary>
		/// Sets description.
		/// </summary>
		/// <param name="descriptionText">Description text.</param>
		public void SetDescription(string descriptionText)
		{
			_description.text = descriptionText;
		}

		/// <summary>
		/// Sets clear button text.
		/// </summary>
		/// <param name="buttonText">Button text.</param>
		public void SetClearButtonText(string buttonText)
		{
			_clearButton.text = buttonText;
		}
	}
}
