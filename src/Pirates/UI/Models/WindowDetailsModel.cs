/*
 * Observable base for detail-window models, holding the march or garrison campaign model that is
 * fixed at construction.
 */
using Core;

namespace Pirates.UI.Models
{
    public abstract class WindowDetailsModel : Observable
    {
        public readonly MapCampaignModel MapCampaignModel;

        protected WindowDetailsModel(MapCampaignModel mapCampaignModel)
        {
            MapCampaignModel = mapCampaignModel;
        }
    }
}
