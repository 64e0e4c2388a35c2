/*
 * Details model for a march, holding it in March and as MapCampaignModel, plus an info-button flag
 * set within the assembly.
 */
namespace Pirates.UI.Models
{
    public sealed class MarchWindowDetailsModel : WindowDetailsModel
    {
        public readonly MarchModel March;

        public MarchWindowDetailsModel(MarchModel march) : base(march)
        {
            March = march;
        }

        public bool IsShowInfoButton { get; internal set; }
    }
}
