/*
 * One chat entry held as plain data, plus lookups into its donation list by user id. The two My
 * properties find the current player's entry through the injected profile and return its unitsSize
 * or its count, or 0 when the list is missing or empty or has no entry for the player.
 */
using System.Linq;
using Common.Data;
using Injection;
using Pirates.Net.Summary;

namespace Net
{
	public class ChatItemSummary
	{
		public int id;

		public int channel;

		public int status;

		public int type;

		public int toUserId;

		public int time;

		public string invitedName;

		public int banTime;

		public DonatesInfoSummary donatesInfo;

		public SenderChatSummary from;

		public ChatBattleReportSummary battleReport;

		public string text;

		[Inject]
		private PlayerProfile _playerProfile;

		public int MyDonatesExpierience
		{
			get
			{
				DonatesSummary donate = this.GetDonate(this._playerProfile.PlayerInfo.UserId);
				if (donate != null)
				{
					return donate.unitsSize;
				}
				return 0;
			}
		}

		public int MyDonates
		{
			get
			{
				DonatesSummary donate = this.GetDonate(this._playerProfile.PlayerInfo.UserId);
				if (donate != null)
				{
					return donate.count;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the entry's position in donates, or -1 when the list is null or empty or holds
		/// no entry for userId.
		/// </summary>
		public int GetIndexDonateById(int userId)
		{
			if (this.donatesInfo == null || this.donatesInfo.donates == null || this.donatesInfo.donates.Length == 0)
			{
				return -1;
			}
			int value = this.donatesInfo.donates.ToList<DonatesSummary>().FindIndex((DonatesSummary item) => {
				return item.userId == userId;
			} );
			return value;
		}

		/// <summary>
		/// When several entries share a user id the first one wins; returns null when none match.
		/// </summary>
		private DonatesSummary GetDonate(int userId)
		{
			if (this.donatesInfo == null || this.donatesInfo.donates == null || this.donatesInfo.donates.Length == 0)
			{
				return null;
			}
			DonatesSummary result = (from item in this.donatesInfo.donates
			where item.userId == userId
			select item).FirstOrDefault<DonatesSummary>();
			return result;
		}
	}
}
