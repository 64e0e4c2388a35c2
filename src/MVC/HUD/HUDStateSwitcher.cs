/*
 * Shows or hides one view by state. On each state change it asks the HUD mediator manager for the
 * dependencies of the current state, and it activates the view only when one of them names the
 * given mediator type. The constructor subscribes and applies the current state at once.
 */
using MVC.Unity;
using UnityEngine;

namespace MVC.HUD
{
	public class HUDStateSwitcher
	{
		#region Fields
		
		private readonly HUDMediatorManager _hudMediatorManager;
		private readonly IStateDispatcher _stateDispatcher;
		private readonly GameObject _view;
		private readonly System.Type _mediator;

		#endregion
	    
		#region Constructor

		public HUDStateSwitcher (HUDMediatorManager hudMediatorManager, IStateDispatcher stateDispatcher, GameObject view, System.Type mediator)
		{
			_hudMediatorManager = hudMediatorManager;
			_stateDispatcher = stateDispatcher;
			_mediator = mediator;
			_view = view;
			
			// Enable both subscribes and applies the current state, so the view is correct as soon
			// as construction finishes.
			Enable();
		}
		
		#endregion

		#region Module API
		
		public void Enable ()
		{
			_stateDispatcher.CHANGE += ChangeHandler;
			ChangeHandler(_stateDispatcher.Previous, _stateDispatcher.Current);
		}
		
		public void Disable ()
		{
			// Unsubscribing leaves the view in whatever active state it last received.
			_stateDispatcher.CHANGE -= ChangeHandler;
		}
		
		#endregion
		
		#region Core Event

		/// <summary>
		/// previous is ignored. A null dependency list, or a list with no entry for _mediator,
		/// deactivates the view.
		/// </summary>
		void ChangeHandler (State previous, State current)
		{
			var dependencies = _hudMediatorManager.GetStateDependencies(current);

			if(dependencies != null)
			{
				foreach(var dependency in dependencies)
				{
					if(dependency.Mediator == _mediator)
					{
						_view.SetActive(true);
						return;
					}
				}
			}

			_view.SetActive(false);
		}

	    #endregion
	}
}
