/*
 * Base mediator for one progress-bar row of a unit's info panel. SetId must run before Mediate,
 * because Mediate looks up both the bar's icon sprite and its localized title by that id.
 * SetUnitData does nothing here, and subclasses override it.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class CreateTroopsPBBaseMediator
	{
		[Inject] protected ISpriteManager _spriteManager;
		[Inject] protected LocalizationManager _localizationManager;
		[Inject] protected BuffManager _buffManager;

		protected InfoUpgradeProgressBarBaseView _view;
		protected string _id;

		public void SetId(string id)
		{
			_id = id;
		}

		public virtual void Mediate(InfoUpgradeProgressBarBaseView view)
		{
			_view = view;
			_view.SetProgressBarIcon(_spriteManager.GetSprite(_id));
			_view.SetProgressBarTitle(_localizationManager.Get(_id));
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
