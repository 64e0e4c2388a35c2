/*
 * Mediator that places a NotificationHudView on the notification UI layer, registers it in the
 * link storage, and passes each HudMessage from the HUD notification manager on to the view.
 * Mediate subscribes to ShowNotification and links the view under UILinkKey.NotificationHudView.
 * UnMediate undoes both, so it is meant to follow a Mediate call. Dispose does nothing.
 */
using Pirates.UI;
using Pirates.UI.HudNotification.Data;
using MVC.Unity;
using MVC.Notification;
using MVC.Mediator;
using Pirates.UI.Components;
using Injection;
using System;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.Notification
{
    public class NotificationHudMediator : IDisposable, IMediator, INotificationMediator<NotificationHudView>
    {
        [Inject]
        IHudNotification           _hudNotificationManager;

        [Inject]
        IUILayers                  _layers;

        [Inject]
        ColorLevelItemConfigurator _colorLevelItemConfigurator;

        [Inject]
        UILinkStorageManager        _uiLinkStorageManager;

        NotificationHudView _target;
        UICanvasLayer       _notificatioLayer;

        public NotificationHudView Target
        {
            get
            {
                return _target;
            }
            set
            {
                _target = value;
            }
        }

        public void Mediate(object value)
        {
            if (Target != null)
            {
                // The layer is only looked up when a target exists. If the layer is missing, the
                // view is not added, but the subscription and link below still happen.
                _notificatioLayer = _layers.GetLayer(UILayer.NOTIFICATION);

                if (_notificatioLayer != null)
                {
                    _notificatioLayer.Add(Target);
                    // Scale is forced back to one after the view is added to the layer.
                    Target.transform.localScale = Vector3.one;
                }
            }

            _hudNotificationManager.ShowNotification += ShowNotification;

            // The link is made even when Target is null.
            _uiLinkStorageManager.Link(UILinkKey.NotificationHudView, Target);
        }

        public void UnMediate()
        {
            _hudNotificationManager.ShowNotification -= ShowNotification;
            _uiLinkStorageManager.Unlink(UILinkKey.NotificationHudView);
        }

        public void Dispose()
        {

        }

        void ShowNotification(HudMessage obj)
        {
            // With no target, the message is dropped without any effect.
            if (Target != null)
            {
                Target.ShowMessage(obj);
            }
        }
    }
}
