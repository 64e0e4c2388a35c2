/*
 * Base mediator for one text row of a unit's info panel, the text counterpart of
 * CreateTroopsPBBaseMediator. The id set by SetId picks both the icon and the localized title when
 * Mediate binds the view, and SetUnitData is left for subclasses.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class CreateTroopsTBBaseMediator
	{
		[Inject] protected ISpriteManager _spriteManager;
		[Inject] protected LocalizationManager _localizationManager;
		protected InfoUpgradeTextBaseView _view;
		protected string _id;

		public void SetId(string id)
		{
			_id = id;
		}

		public virtual void Mediate(InfoUpgradeTextBaseView view)
		{
			_view = view;
			_view.SetTextIcon(_spriteManager.GetSprite(_id));
			_view.SetTitleText(_localizationManager.Get(_id));
		}

		public virtual void Unmediate()
		{
			_view = null;
		}

		public virtual void SetUnitData(UnitRecord record, int unitLevel)
		{
		}
	}
}
