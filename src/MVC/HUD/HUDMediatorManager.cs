/*
 * Specializes StatePrefabMediatorManager for HUD mediators by supplying HUDPrefabProvider as the
 * source of each target.
 */
using MVC.Unity;
using MVC.Mediator;
using UnityEngine;

namespace MVC.HUD
{
	public class HUDMediatorManager : StatePrefabMediatorManager
	{
		#region Constructor

		public HUDMediatorManager(IMediatorContext context, IStateListener stateListener):
			base(context, stateListener)
		{
		}

		#endregion


		public bool Requested<T> ()
		{
			return AvailableMediator (typeof(T));
		}

		#region Override

		/// <summary>
		/// Only the prefab path reaches the provider; stateAction and states are not passed on.
		/// </summary>
		protected override IMonoBehaviourTargetPrefabProvider ProviderFatory<TTarget> (string prefabPath, StateAction stateAction, State[] states)
		{
			return new HUDPrefabProvider<TTarget> (prefabPath);
		}

		#endregion
	}
}
