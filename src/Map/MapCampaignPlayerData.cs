/*
 * Describes the player behind a campaign entry: identity, avatar, optional hero and troop stacks.
 */
using System;
using System.Linq;
using Pirates.Managers.Data;

namespace Map { 
	public class MapCampaignPlayerData {

		public MapCampaignPlayerData() {
		}

		public int UserId {get; internal set; }
		public string Name { get; internal set; }
		public string Avatar { get; internal set; }

		public MapCampaignHeroData Hero { get; internal set; }
		public TroopsData[] Troops { get; internal set; }

		/// <summary>
		/// Adds up Count over every troop stack; Troops must be non-null, and an empty array gives
		/// zero.
		/// </summary>
		public int CountTroops { get { return Troops.Sum(temp => temp.Count); } }
	}
}
