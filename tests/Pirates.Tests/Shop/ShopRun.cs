using System;
using Pirates.Tests.Start;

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
	}
}
