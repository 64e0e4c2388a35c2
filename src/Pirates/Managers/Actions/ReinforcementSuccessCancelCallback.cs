/*
 * Delegate signature for a callback that takes one MapCampaignData value and returns nothing.
 */
using Map;

namespace Pirates.Managers.Actions
{
	public delegate void ReinforcementSuccessCancelCallback(MapCampaignData data);
}
