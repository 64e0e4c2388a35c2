/*
 * Holds global settings: public static flags and server endpoints that any code can reassign at
 * runtime, and IsDebug, which is re-evaluated from two Unity checks on every read.
 */
namespace Constants
{
    using Common.Utilities;

	public class Configuration
	{
		public const float BaseInTheFireTime = 30 * 60;
		public static bool ASYNC_REQUESTS = true;
		public static bool PathFinder = true;

		public static bool IsDebug
		{
			get
			{
				return Logger.isDebugBuild || UnityEngine.Application.isEditor;
			}
		}

		public static string PredprodHost = "preprod.gameserver.example";
		public static int PredprodPort = 9099;

		public static string ProductionHost = "s1.gameserver.example";
		public static int ProductionPort = 443;
		/// <summary>
		/// Can be read anywhere, but only code inside this assembly can set it.
		/// </summary>
		public static bool IgnoreTimeoutExit { get; internal set; }
	}
}
