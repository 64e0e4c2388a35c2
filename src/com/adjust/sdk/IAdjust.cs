/*
 * Adjust SDK wrapper contract: start with a config, toggle enabled and offline modes, track
 * events, and pass pause and resume.
 */
namespace com.adjust.sdk
{
	public interface IAdjust
	{
		bool isEnabled();
		void onPause();
		void onResume();
		void setEnabled(bool enabled);
		void setOfflineMode(bool enabled);
		void start(AdjustConfig adjustConfig);
		void trackEvent(AdjustEvent adjustEvent);
		void setDeviceToken(string deviceToken);
		void setReferrer(string referrer);
	}
}
