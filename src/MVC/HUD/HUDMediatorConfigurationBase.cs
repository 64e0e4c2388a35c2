/*
 * Base for configuration classes that register HUD mediators. Subclasses implement Config and call
 * Map, which passes the prefab path, the state action and the states straight to the injected
 * HUDMediatorManager.
 */
using MVC.Unity;
using MVC.Configurations;
using Context;
using Injection;

namespace MVC.HUD
{
	public abstract class HUDMediatorConfigurationBase : IConfigurable
	{
		/// <summary>
		/// Filled by injection; calling Map before the field is injected dereferences null.
		/// </summary>
		[Inject]
		HUDMediatorManager _mediatorManager;

		#region IConfigurable implementation

		public abstract void Config(IContext context);

		#endregion

		#region Module API

		public void Map<IHUDMediator, TTarget> (string prefabPath, StateAction stateAction, params State[] states)
			where	IHUDMediator : class, global::MVC.HUD.IHUDMediator<TTarget>
					where TTarget : UnityEngine.MonoBehaviour
		{
			_mediatorManager.Map<IHUDMediator, TTarget> (prefabPath, stateAction, states);
		}

		#endregion
	}
}
