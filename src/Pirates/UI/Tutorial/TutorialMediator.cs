/*
 * Base for tutorial mediators. Mediate puts the view on the notification UI layer, resets its
 * scale and sets it active according to a remembered shown flag. Show and Hide update that flag
 * and, once a view is attached, its active state, so a call made before Mediate still takes effect
 * when Mediate runs. LinkUIKey registers a component with the link storage and queues its key, so
 * that UnMediate can unlink every key added and empty the queue.
 */
using MVC.Mediator;
using MVC.Notification;
using MVC.Unity;
using Injection;
using Pirates.Managers;
using System;
using System.Collections.Generic;
using Pirates.Tutorial;
using UnityEngine;

namespace Pirates.UI.Tutorial
{
    /// <summary>
    /// Базовый класс для медиаторов туториала
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class TutorialMediator<T> : IDisposable, IMediator, ITutorialMediator, INotificationMediator<T>, IMediator<T> where T : TutorialView
    {
        [Inject]
        private IUILayers _layers;

        [Inject]
        protected TutorialManager _tutorialManager;

        [Inject]
        private UILinkStorageManager _uiLinkStorageManager;

        public T Target { get; set; }

        private readonly Queue<UILinkKey> _linkedKeys;
        private bool _isShowed;

        /// <summary>
        /// isShowedOnStart is the initial visibility that Mediate applies to the view.
        /// </summary>
        protected TutorialMediator(bool isShowedOnStart)
        {
            _isShowed = isShowedOnStart;
            _linkedKeys = new Queue<UILinkKey>();
        }

        public virtual void Dispose()
        {
        }

        public virtual void Mediate(object value)
        {
            var layer = _layers.GetLayer(UILayer.NOTIFICATION);
            layer.Add(Target);
            // Clears any scale left on the view, such as the mirroring a subclass applies in
            // ShowText.
            Target.transform.localScale = Vector3.one;
            Target.gameObject.SetActive(_isShowed);
        }

        public virtual void UnMediate()
        {
            foreach (var key in _linkedKeys)
            {
                _uiLinkStorageManager.Unlink(key);
            }
            _linkedKeys.Clear();
        }

        public virtual void Show()
        {
            _isShowed = true;
            if (null == Target)
                return;

            Target.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            _isShowed = false;
            if (null == Target)
                return;

            Target.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keys are queued before linking, so UnMediate can release each one later.
        /// </summary>
        protected void LinkUIKey(UILinkKey key, Component component)
        {
            _linkedKeys.Enqueue(key);
            _uiLinkStorageManager.Link(key, component);
        }
    }
}
