using System;
using Pirates.Tests.Start;
using UnityEngine;

namespace Pirates.Tests.Shop
{
	internal static class ShopRun
	{
		/// <summary>Runs frames for a while, for replies that may or may not come.</summary>
		public static void Settle(StartRun run, int milliseconds)
		{
			var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
			run.RunUntil(() => DateTime.UtcNow > until);
		}

		/// <summary>A click on that button, for one of several rows of the same name.</summary>
		public static bool Click(GameObject target)
		{
			var button = target.GetComponent<UnityEngine.UI.Button>();
			if (button == null || !target.activeInHierarchy)
			{
				return false;
			}
			button.onClick.Invoke();
			return true;
		}
	}
}
