/*
 * Shows localized error and info messages on a notification view and removes each one after it has
 * been on screen for a fixed time. Mediate places the view on the notification UI layer. Each
 * Notify method looks the message up through the localization manager and hands the result to the
 * view. The first message added to an empty view subscribes OnTick to the timer. OnTick
 * unsubscribes itself once the collection is empty, so the timer callback runs only while messages
 * exist.
 */
using System;
using System.Collections.Generic;

using MVC.Mediator;
using MVC.Notification;
using Injection;

using Pirates.Utilities;
using Pirates.Managers;
using MVC.Unity;

namespace Pirates.Notification
{
    public class NotificationMediator : INotificationMediator<NotificationView>, IDisposable
    {
        /// <summary>
        /// Lifetime of a notification in seconds of unscaled time, counted from the float key that
        /// the view stores with each entry.
        /// </summary>
        private const int TIME_TO_REMOVE_NOTIFICATION = 10;

        [Inject]
        private IUILayers _layers;
        [Inject]
        private global::Managers.ITimer _tick;
        [Inject]
        private LocalizationManager _localizationManager;

        private UICanvasLayer _notificatioLayer;
        private List<KeyValuePair<float, Pirates.UI.NotificationText>> _listNeedToRemove = new List<KeyValuePair<float, Pirates.UI.NotificationText>>();

        public NotificationView Target { get; set; }

        public void Mediate(object value)
        {
            if (Target != null)
            {
                _notificatioLayer = _layers.GetLayer(UILayer.NOTIFICATION);
                if (_notificatioLayer != null)
                {
                    _notificatioLayer.Add(Target);
                    Target.transform.localScale = UnityEngine.Vector3.one;
                }
            }
        }

        public void UnMediate()
        { }

        public void NotifyError(string message)
        {
            if (Target != null)
            {
                // Subscribe only when the collection is empty, because that is when OnTick has
                // removed itself after the last entry expired.
                if (Target.NotificationCollection.Count == 0)
                {
                    AddTickCallBack();
                }
                Target.AddNotifyError(_localizationManager.Get(message));
            }
        }

        public void NotifyInfo(string message)
        {
            if (Target != null)
            {
                if (Target.NotificationCollection.Count == 0)
                {
                    AddTickCallBack();
                }
                Target.AddNotifyInfo(_localizationManager.Get(message));
            }
        }

        public void NotifyInfoByText(string message)
        {
            if(Target != null)
            {
                if(Target.NotificationCollection.Count == 0)
                {
                    AddTickCallBack();
                }
                Target.AddNotifyInfoByText(_localizationManager.Get(message));
            }
        }
        
        private void AddTickCallBack()
        {
            _tick.TICK += OnTick;
        }

        private void RemoveTickCallBack()
        {
            _tick.TICK -= OnTick;
        }

        private void OnTick()
        {
            if (Target != null)
            {
                if (Target.NotificationCollection.Count > 0)
                {
                    // Expired entries are gathered in a reused list first, so the view's
                    // collection is not changed while it is being enumerated.
                    _listNeedToRemove.Clear();
                    foreach(var i in Target.NotificationCollection)
                    {
                        // Unscaled time ignores Time.timeScale, so pausing does not delay removal.
                        // An entry keyed at 100 goes on the first tick at or after 110.
                        if(UnityEngine.Time.unscaledTime - i.Key >= TIME_TO_REMOVE_NOTIFICATION)
                        {
                            _listNeedToRemove.Add(i);
                        }
                    }
                    foreach(var j in _listNeedToRemove)
                    {
                        Target.RemoveNotification(j.Key);
                    }
                }
                else
                {
                    // This runs on the tick after the last entries were removed, and that is when
                    // the handler detaches.
                    RemoveTickCallBack();
                }
            }
        }

        public void Dispose()
        {
            _listNeedToRemove.Clear();
        }
    }
}
