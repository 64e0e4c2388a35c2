/*
 * Builds the game context. It creates the context, keeps the screen awake and lowers background
 * loading priority. It then installs the UI layers under IUILayers, followed by every component on
 * this object and its children except transforms and UI behaviours, and finally an optional
 * connection-settings provider. Everything installed here is in place before the context continues
 * initializing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MVC;
using MVC.Unity;
using Pirates.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Net;

namespace Pirates
{
	public class PiratesStartBehaviour : UnityStartBehaviour
	{
		protected override GameContext ContextFactory()
		{
			return new PiratesContext();
		}

		protected override void PreinitializeContext()
		{
			Screen.sleepTimeout = 0;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Application.backgroundLoadingPriority = ThreadPriority.Low;

			PiratesUILayers uiLayers = GetComponent<PiratesUILayers>();
			Context.Install(new Context.Link(uiLayers, typeof(IUILayers), "uiLayers"));

			List<Component> list = new List<Component>(256);

			GetComponents(list);
			// true also collects components on inactive children.
			GetComponentsInChildren(true, list);

			// IsInstanceOfType also matches subclasses, so every UIBehaviour-derived component,
			// such as Image or Button, is left out along with RectTransform.
			Type[] blackList = new[] { typeof(Transform), typeof(RectTransform), typeof(UIBehaviour) };
			IEnumerable<Component> enumerable = list.Where(c =>
		                                               {
			                                               foreach (Type type in blackList)
			                                               {
				                                               if (type.IsInstanceOfType(c))
				                                               {
					                                               return false;
				                                               }
			                                               }

			                                               return true;
		                                               });

			Context.Install(enumerable.Cast<object>().ToArray());

			PreNetSettings();
		}

		private void PreNetSettings()
		{
			var customSettings = GetComponent<global::Net.PiratesNetConnectionSettingsProvider>();
			// The provider is registered under INetConnectionSettingsProvider only when this
			// object carries one; otherwise nothing is installed.
			if (null != customSettings)
			{
				Context.Install(new Context.Link(customSettings, typeof(INetConnectionSettingsProvider)));
			}
		}
	}
}
