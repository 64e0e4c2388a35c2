/*
 * View for the troop disband confirmation. It exposes its two buttons so a mediator can attach
 * listeners, and offers setters for the description, unit name, icon, count and button captions.
 */
using UnityEngine;


using UnityEngine.UI;
using Pirates;


namespace Pirates.UI.Views 
{
	public class TroopsDisbandWindowView : BaseWindowView
	{
		[SerializeField]
		private Text _description;

		[SerializeField]
		private Text _unitName;

		[SerializeField]
		private ImageOverride _unitIcon;

		[SerializeField]
		private Text _unitCountText;


		[SerializeField]
		private ButtonLabel _discardButton;

		[SerializeField]
		private ButtonLabel _applyButton;


		
		public ButtonLabel DiscardButton
		{
			get 
			{
				return _discardButton;
			}
		}
		
		public ButtonLabel ApplyButton 
		{
			get 
			{
				return _applyButton;
			}
		}

		public void SetDescriptiontext(string value)
		{
			_description.text = value;
		}

		public void SetUnitName(string value)
		{
			_unitName.text = value;
		}

		/// <summary>
		/// The sprite is applied through AsyncImageUtils rather than assigned to the image
		/// directly.
		/// </summary>
		public void SetUnitIcon(AsyncSprite value)
		{
			AsyncImageUtils.SetSprite(_unitIcon, value);
		}

		public void SetUnitCount(string value)
		{
			_unitCountText.text = value;
		}

		public void SetDiscardButtonText(string value)
		{
			_discardButton.text = value;
		}

		public void SetConfirmButtonText(string value)
		{
			_applyButton.text = value;
		}
	}

}
