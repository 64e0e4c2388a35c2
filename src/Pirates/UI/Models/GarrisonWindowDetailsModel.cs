/*
 * Details model for a garrison, exposing the same GarrisonModel both as Garrison and as the base
 * MapCampaignModel.
 */
namespace Pirates.UI.Models
{
    public sealed class GarrisonWindowDetailsModel : WindowDetailsModel
    {
        public readonly GarrisonModel Garrison;

        public GarrisonWindowDetailsModel(GarrisonModel garrison) : base(garrison)
        {
            Garrison = garrison;
        }
    }
}
