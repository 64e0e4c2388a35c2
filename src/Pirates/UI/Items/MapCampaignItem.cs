using UnityEngine;
using Core;

namespace Pirates.UI.Items
{
    /// <summary>
    /// Base class for map campaign items (march, garrison, scout)
    /// </summary>
    /// <typeparam name="T">Item's model type</typeparam>
    public abstract class MapCampaignItem<T> : BehaviourWithModel<T> where T : Core.Observable
    {
    }
}
