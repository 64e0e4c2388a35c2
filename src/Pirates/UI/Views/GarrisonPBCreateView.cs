/*
 * Wraps the panel holding the create-slot and add-all buttons, exposing the buttons so a mediator
 * can attach click handlers, and setting their labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class GarrisonPBCreateView : MonoBehaviour
	{
		#region Inspector
		[SerializeField] private Button _createGarrisonSlotButton;
		[SerializeField] private Text _createGarrisonSlotButtonText;
		[SerializeField] private Button _addAllTroopsButton;
		[SerializeField] private Text _addAllTroopsButtonText;
		[SerializeField] private ShaderSwitcher _createSlotButtonShaderSwitcher;
		[SerializeField] private ShaderSwitcher _addAllButtonShaderSwitcher;
		#endregion
		
		public void Initialize()
		{
			
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
		
		#region Public properties
		public Button CreateGarrisonSlotButton { get { return _createGarrisonSlotButton; } }
		public Button AddAllTroopsButton { get { return _addAllTroopsButton; } }
		
		public void SetCreateGarrisonSlotButtonText(string value)
		{
			_createGarrisonSlotButtonText.text = value;
		}
		
		public void SetAddAllTroopsButtonText(string value)
		{
			_addAllTroopsButtonText.text = value;
		}
		
		/// <summary>
		/// Both buttons are switched together with the same value. Only their shader changes, so
		/// clicks still reach the listeners the mediator attached.
		/// </summary>
		public void LockButtons(bool value)
		{
			_addAllButtonShaderSwitcher.Switch(value);
			_createSlotButtonShaderSwitcher.Switch(value);
		}
		#endregion
	}
}
