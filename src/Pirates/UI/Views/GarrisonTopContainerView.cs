/*
 * Groups the garrison window's hero description and progress bar views. Initiaize initializes
 * both, and the properties let the owner reach them.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
	public class GarrisonTopContainerView : MonoBehaviour
	{
		[SerializeField]
		private GarrisonTopHeroDescriptionView _heroDescriptionView;
		[SerializeField]
		private GarrisonTopPBView _progressBarContainerView;
		
		public void Initiaize()
		{
			_heroDescriptionView.Initialize();
			_progressBarContainerView.Initialize();
		}
		
		public GarrisonTopHeroDescriptionView HeroDescriptionContainer
		{
			get
			{
				return _heroDescriptionView;
			}
		}
		
		public GarrisonTopPBView ProgressBarContainerView
		{
			get
			{
				return _progressBarContainerView;
			}
		}
	}
}
