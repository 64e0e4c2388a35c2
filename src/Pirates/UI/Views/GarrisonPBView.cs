/*
 * A reusable garrison row for one unit, with its icon, name and troop count. Its dismiss, edit and
 * icon buttons are exposed for the owner to wire up. Rows are pooled by reparenting: Show moves
 * the row under the visible layout group and Hide parks it under a pool object. SetContainer and
 * SetPoolContainer must both be called before either method.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
	public class GarrisonPBView : MonoBehaviour
	{
		[SerializeField]
		private ImageOverride _unitIcon;
		[SerializeField]
		private Text _unitName;
		[SerializeField]
		private Text _myTroops;
		[SerializeField]
		private Text _myTroopsCount;
		
		[SerializeField]
		private Button _dismissButton;
		[SerializeField]
		private ShaderSwitcher _dismissButtonShaderSwitcher;
		[SerializeField]
		private Text _dismissButtonText;
		
		[SerializeField]
		private Button _editButton;
		[SerializeField]
		private ShaderSwitcher _editButtonShaderSwitcher;
		[SerializeField]
		private Text _editButtonText;
		
		[SerializeField]
		private Button _unitIconButton;
		
		private GameObject _poolContainer;
		private VerticalLayoutGroup _container;
		
		public void Initialize()
		{
		}
		
		public void Show()
		{
			// Passing false keeps the local position, rotation and scale instead of the world
			// ones, so the layout group places the row; the scale is also reset to one.
			transform.SetParent (_container.transform, false);
			transform.localScale = Vector3.one;
		}

		public void Hide()
		{
			transform.SetParent (_poolContainer.transform, false);
		}

		public Button DismissButton 
		{ 
			get 
			{ 
				return _dismissButton;
			} 
		}

		public Button EditButton 
		{ 
			get 
			{ 
				return _editButton;
			} 
		}

		public Button UnitIconButton 
		{ 
			get 
			{ 
				return _unitIconButton;
			} 
		}
		
		public ShaderSwitcher DismissButtonShaderSwitcher 
		{ 
			get 
			{ 
				return _dismissButtonShaderSwitcher;
			} 
		}
		
		public ShaderSwitcher EditButtonShaderSwitcher 
		{ 
			get 
			{ 
				return _editButtonShaderSwitcher;
			} 
		}
		
		public void SetIcon(AsyncSprite icon)
		{
			AsyncImageUtils.SetSprite(_unitIcon, icon);
		}

		public void SetUnitName(string unitName)
		{
			_unitName.text = unitName;
		}

		public void SetMyTroopsCountText(string value)
		{
			_myTroops.text = value;
		}

		public void SetTroopsCount(int value)
		{
			// The count is formatted through PriceFormat.FormatWhite rather than plain ToString.
			_myTroopsCount.text = PriceFormat.FormatWhite(value);
		}

		public void SetDismissButtonText(string value)
		{
			_dismissButtonText.text = value;
		}

		public void SetEditButtonText(string value)
		{
			_editButtonText.text = value;
		}
		
		public void SetPoolContainer(GameObject container)
		{
			_poolContainer = container;
		}
		
		public void SetContainer(VerticalLayoutGroup container)
		{
			_container = container;
		}
	}
}
