/*
 * Map campaign model for one reinforcement, exposing Info as ReinforcementData and a coordinate
 * display string.
 */
using Core;
using Map;

namespace Pirates.UI.Models
{
	public class ReinforcementModel : MapCampaignModel
	{
		public ReinforcementModel(int id) : base(id)
		{
		}

		public ReinforcementData ReinforcementInfo
		{
			get { return Info as ReinforcementData; }
		}

		public string Coordinates { get; internal set; }
	}
}
