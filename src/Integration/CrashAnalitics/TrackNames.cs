/*
 * Key names for crash-analytics values such as load time, device model and minimum FPS.
 */
namespace Integration.CrashAnalitics
{
	public class TrackNames
	{
		public static string LoadTime = "first_load_time";
		public static string DeviceModel = "device_model";
		public static string MinFPS = "min_FPS";
	}
}
