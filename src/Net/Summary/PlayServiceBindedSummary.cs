/*
 * Account bound to a play service: platform, name, icon, CCLevel, dates, rating, server, auth
 * info.
 */
using Assets.Scripts.Types;

namespace Net.Summary
{
	public class PlayServiceBindedSummary
	{
		public PlatformId platformId;

		public string name;

		public string icon;

		public int CCLevel;

		public long created;

		public long linkedDate;

		public int rating;

		public int serverId;

		public UserAuthInfoSummary userAuthInfo;
	}
}
