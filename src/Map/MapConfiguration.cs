/*
 * Configuration step that initializes the injected MapManager's context when Config is called.
 */
using UnityEngine;
using Context;
using MVC.Configurations;
using Injection;

namespace  Map
{
	public class MapConfiguration : IConfigurable
	{
		[Inject]
		private MapManager _manager;

		public void Config(IContext context)
		{
			_manager.Context.Initialize();
		}

	}
}
