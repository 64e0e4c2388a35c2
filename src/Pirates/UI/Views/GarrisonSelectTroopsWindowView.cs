/*
 * Holds the parts of the selection window: the top edit panel, the bottom unit grid, a warning
 * panel with its text, and the scrolling view port. The window mediator shows either the warning
 * panel or the view port, depending on whether any unit is available.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class GarrisonSelectTroopsWindowView : BaseWindowView
	{
		[SerializeField]
		private GarrisonSelectTroopsTopView _topContainer;
		[SerializeField]
		private GarrisonSelectTroopsBottomContainerView _bottomContainer;
		[SerializeField]
		private GameObject _warningContainer;
		[SerializeField]
		private Text _warningText;
		[SerializeField]
		private GameObject _viewPort;
		
		public GarrisonSelectTroopsTopView TopContainer 
		{ 
			get 
			{ 
				return _topContainer;
			} 
		}
		
		public GarrisonSelectTroopsBottomContainerView BottomContainer 
		{ 
			get 
			{ 
				return _bottomContainer;
			} 
		}

		public GameObject WarningContainer 
		{ 
			get 
			{ 
				return _warningContainer;
			} 
		}
		
		public GameObject ViewPort
		{ 
			get 
			{ 
				return _viewPort;
			} 
		}
		
		public void SetWarningText(string text)
		{
			_warningText.text = text;
		}
	}
}
