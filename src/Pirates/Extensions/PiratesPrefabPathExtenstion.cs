/*
 * Registers one PrefabPathProviderConfiguration instance, created here, as the IPrefabPathProvider
 * implementation under the name prefabPathProvider.
 */
using Context;
using Injection;
using Pirates.Managers;
using UnityEngine;

using Pirates;
using MVC.Unity;
using Pirates.Utilities;

namespace Pirates.Extensions
{
	public class PiratesPrefabPathExtenstion : Context.IExtension
	{

		public void Extend(Context.IContext context)
		{
			context.Install(new Context.Link(new PrefabPathProviderConfiguration(), typeof(IPrefabPathProvider), "prefabPathProvider"));
		}
	}
}
