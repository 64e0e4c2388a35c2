/*
 * Shows HUD messages as pooled NotificationItemView instances under a wrapper object and keeps up
 * to three of them in a visible queue. ShowMessage stops the oldest entry when three are already
 * queued. It then takes an inactive pooled item, or creates one, fills it with the message and
 * appends it to the queue. Items leave the queue through their OnDisabled event whenever they are
 * deactivated, whether by timeout, click or StopView.
 */
using Pirates.UI.HudNotification.Data;
using Pirates.UI.Notification;
using UnityEngine;
using System.Collections.Generic;

namespace Pirates.Notification
{
    public class NotificationHudView : MonoBehaviour
    {
        [SerializeField]
        GameObject _itemWrapper;

        [SerializeField]
        NotificationItemView _notificationItem;

        List<NotificationItemView> _items = new List<NotificationItemView>();
        /// <summary>
        /// Holds the items currently shown, oldest first. Items are removed in OnDisabled, not
        /// here.
        /// </summary>
        List<NotificationItemView> _notificationQueue = new List<NotificationItemView>(3);

        public void ShowMessage(HudMessage message)
        {
            if (!message) return;

            // StopView deactivates the oldest item. Its OnDisable raises OnDisabled, which removes
            // it from the queue, so after the Add below the count is back to three.
            if(_notificationQueue.Count == 3)
            {
                var firstView = _notificationQueue[0];
                firstView.StopView();
            }

            var item = GetItem();
            if (!item) return;

            item.gameObject.SetActive(true);
            item.transform.SetParent(_itemWrapper.transform, false);
            item.SetData(message);

            _notificationQueue.Add(item);
        }

        NotificationItemView GetItem()
        {
            foreach (var it in _items)
            {
                if (!it) continue;

                if (!it.gameObject.activeSelf)
                {
                    return it;
                }
            }
            // Only newly created items subscribe to OnDisabled, so each pooled item has the
            // handler exactly once however often it is reused.
            var sit = Instantiate(_notificationItem);
            if (!sit) return null;

            sit.OnDisabled += OnDisabled;
            _items.Add(sit);
            return sit;
        }

        private void OnDisabled(NotificationItemView item)
        {
            if (_notificationQueue.Contains(item))
                _notificationQueue.Remove(item);
        }
    }

}
