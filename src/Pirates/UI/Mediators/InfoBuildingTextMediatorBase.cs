/*
 * Base class for the info panel's text-row mediators, used like the progress-bar base. The factory
 * injects services and sets an id, Mediate binds a view and fills its icon and title from that id,
 * SetBuilding fills the value text, and Unmediate clears the view. SetBuilding does nothing here,
 * so subclasses supply the value.
 */
using Pirates.Records;
using Pirates.UI.Views;
using Injection;
using Utilities;
using Pirates.Managers;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingTextMediatorBase
    {
        [Inject]
        protected ISpriteManager _spriteManager;
        [Inject]
        protected LocalizationManager _localizationManager;

        protected InfoUpgradeTextBaseView _view;

        private string _id;

        public InfoBuildingTextMediatorBase()
        {
        }

        public void SetId(string id)
        {
            this._id = id;
        }

        public virtual void Mediate(InfoUpgradeTextBaseView view)
        {
            this._view = view;
            this._view.SetTextIcon(this._spriteManager.GetSprite(this._id));
            this._view.SetTitleText(this._localizationManager.Get(this._id));
        }

        public virtual void Unmediate()
        {
            this._view = null;
        }

        public virtual void SetBuilding(BuildingRecord currentBuilding)
        {
        }
    }
}
