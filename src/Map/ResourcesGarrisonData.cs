/*
 * Garrison entry for resource gathering, adding the stay's duration and the resources collected.
 */
namespace Map { 
	public sealed class ResourcesGarrisonData : MapCampaignData {
		
		public double DurationTime { get; internal set; }
		public int CountResources { get; internal set; }
		
		public ResourcesGarrisonData() {
		}
	}
}
