/*
 * Keeps the march and garrison notification bubbles as serialized references for other code in the
 * assembly to update.
 */
using Pirates.UI.Models;
using UnityEngine;

namespace Pirates.UI.Views
{
    public sealed class PoolMarchGarrisonsBubbleView : MonoBehaviour
    {
        [SerializeField]
        internal NotificationBubbleComponentView MarchesBubble;
        [SerializeField]
        internal NotificationBubbleComponentView GarrisonsBubble;
    }
}
