/*
 * Base class for single-line text rows. SetId must be called before Mediate, because Mediate uses
 * the id as both the sprite name and the title key. Subclasses then write their value in
 * SetBuilding through _view, which is set only between Mediate and Unmediate. Hide raises
 * ON_NEED_REMOVE with this mediator as the argument.
 */
using System;
using Injection;
using Locations;
using Pirates.Managers;
using Pirates.UI.Views;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class InfoUpgardeTextMediatorBase
	{
        [Inject]
        protected ISpriteManager _spriteManager;
        [Inject]
		protected LocalizationManager _localizationManager;

		protected InfoUpgradeTextBaseView _view;
		protected string _textBarId;

		private readonly OneListener<InfoUpgardeTextMediatorBase> _needRemove = new OneListener<InfoUpgardeTextMediatorBase>();
		public event Action<InfoUpgardeTextMediatorBase> ON_NEED_REMOVE
		{
			add { _needRemove.Add(value); }
			remove { _needRemove.Remove(value); }
		}

		public InfoUpgradeTextBaseView View
		{
			get { return _view; }
		}

		public void SetId( string id )
		{
			_textBarId = id;
		}

		public virtual void Mediate( InfoUpgradeTextBaseView view )
		{
			_view = view;
			_view.SetTextIcon(_spriteManager.GetSprite(_textBarId));
			_view.SetTitleText( _localizationManager.Get(_textBarId) );
		}

		public virtual void SetBuilding( LocationBuilding currentBuilding )
		{
			
		}

		public virtual void Unmediate()
		{
			_view = null;
		}

		protected void Hide()
		{
			_needRemove.Invoke(this);
		}
	}
}
