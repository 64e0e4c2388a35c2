/*
 * Fills the top of the info/upgrade window in one of two layouts. A single building gets its
 * render texture and level label. A selection of more than one building gets a composite image
 * with an Nx count. Every view element is null-checked, so absent elements are skipped. The
 * description and level text are written in both layouts.
 */
using Injection;
using Locations;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class InfoUpgradeTopContainerMediator
    {
        [Inject]
        ISpriteManager _spriteManager;

        [Inject]
        LocalizationManager _localizationManager;

        InfoUpgradeTopContainerView _view;

        public void Mediate(InfoUpgradeTopContainerView view)
        {
            _view = view;
        }

        public void Unmediate()
        {
            _view = null;
        }

        public void SetData(LocationBuilding currentBuilding, LocationBuilding[] selectsdBUildings)
        {
            // Nothing is changed when there is no view or no building.
            if (_view == null || currentBuilding == null) return;

            // Only a selection larger than one switches to the group layout; a single-element
            // array is shown as a single building. Example: three selected buildings show the
            // zabor_mix sprite with the count 3x.
            if (selectsdBUildings != null && selectsdBUildings.Length > 1)
            {
                if (_view.BuildingRenderTexture != null)
                {
                    _view.BuildingRenderTexture.gameObject.SetActive(false);
                }

                if (_view.BuildingsCount != null)
                {
                    _view.BuildingsCount.gameObject.SetActive(true);
                }

                if (_view.BuildingImage != null)
                {
                    _view.BuildingImage.gameObject.SetActive(true);
                }

                if (_view.BuildingImage != null)
                {
                    _view.BuildingImage.SetSprite(_spriteManager.GetSprite("zabor_mix"));
                }

                if (_view.BuildingsCount != null)
                {
                    _view.BuildingsCount.text = selectsdBUildings.Length + "x";
                }

                if (_view.WallBuildingCountBackground != null)
                {
                    _view.WallBuildingCountBackground.SetActive(true);
                }

                if (_view.BuildingLevel != null)
                {
                    _view.BuildingLevel.gameObject.SetActive(false);
                }
            }
            else
            {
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

                if (_view.WallBuildingCountBackground != null)
                {
                    _view.WallBuildingCountBackground.SetActive(false);
                }

                if (_view.BuildingLevel != null)
                {
                    _view.BuildingLevel.gameObject.SetActive(true);
                }
            }

			// Level 0 is shown as 1, so the label never reads level 0; every other level is shown
			// as is.
			int levelDisplayed  = currentBuilding.Level == 0 ? 1 : currentBuilding.Level;

            if (_view.BuildingDescription != null)
            {
                // The description key comes from the current building's record, even in the group
                // layout.
                _view.BuildingDescription.text = _localizationManager.Get(currentBuilding.BuildingInfo.description);
            }

            if (_view.BuildingLevel != null)
            {
                _view.BuildingLevel.text = _localizationManager.Get(UIText.Lvl_b) + " " + levelDisplayed;
            }
        }
    }
}
