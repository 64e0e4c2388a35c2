/*
 * Registers the prefab path provider and the prefab manager in the context under their interfaces
 * and keys.
 */
using Context;
using Managers;
using MVC.Logger;
using Tasks;
using UnityEngine;

namespace MVC.Unity
{
	public class PrefabManagerExtension : IExtension
	{
		public void Extend(IContext context)
		{
			context.Install(new Link<PrefabPathProvider, IPrefabPathProvider>("prefabPathProvider"));
			context.Install(new Link<PrefabManager, IPrefabManager>("prefabManager"));
		}
	}
}
