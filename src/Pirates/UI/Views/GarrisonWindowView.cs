/*
 * Exposes the garrison window's top container, progress bar container and close button to its
 * mediator; Initialize does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
	public class GarrisonWindowView : BaseWindowView
	{
		[SerializeField]
		private GarrisonTopContainerView _topContainer;
		[SerializeField]
		private GarrisonPBContainerView _progressBarContainerView;
		
		public void Initialize()
		{
		}
		
		public GarrisonTopContainerView TopContainer
		{
			get
			{
				return _topContainer;
			}
		}
		
		public GarrisonPBContainerView ProgressBarContainer
		{
			get
			{
				return _progressBarContainerView;
			}
		}
		
		public Button CloseButton
		{
			get
			{
				return _closeButton;
			}
		}
	}
}
