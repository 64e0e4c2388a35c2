/*
 * Sets up the top area of the building info window. Mediate hides the building image and count and
 * shows the render texture, each only if the view has that reference. SetData writes the localized
 * building description, but only while a view is mediated and the record is non-null. After
 * Unmediate drops the view, SetData does nothing.
 */
using Injection;
using Pirates;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.Mediators
{
	public class InfoBuildingTopContainerMediator
	{
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private Pirates.Managers.LocalizationManager _localizationManager;

		private InfoUpgradeTopContainerView _view;

		public InfoBuildingTopContainerMediator() {}

		public void Mediate(InfoUpgradeTopContainerView view)
		{
			_view = view;

			if (_view.BuildingImage != null)
			{
				_view.BuildingImage.gameObject.SetActive(false);
			}
			if (_view.BuildingsCount != null)
			{
				_view.BuildingsCount.gameObject.SetActive(false);
			}

			if (_view.BuildingRenderTexture != null)
			{
				_view.BuildingRenderTexture.gameObject.SetActive(true);
			}
		}

		public void Unmediate()
		{
			_view = null;
		}

		public void SetData(BuildingRecord currentBuilding)
		{
			if (_view != null && currentBuilding != null)
			{
				_view.BuildingDescription.text = _localizationManager.Get(currentBuilding.description);
			}

		}
	}
}
