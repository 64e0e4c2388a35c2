/*
 * Drives one window's lifecycle between a window manager and a view component. Initialization must
 * run before Mediate, because Mediate adds the received view to the canvas layer stored there.
 * Mediate binds the view and subscribes to its close and back buttons. Show and Hide run the
 * overridable start and end hooks. UnMediate undoes those subscriptions and releases every UI link
 * recorded through LinkUIKey. IsDisplayed makes WINDOW_DISPLAYED fire once until Hide clears it,
 * and IsAlreadyClosed makes the close hook run once until the next Show.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using MVC.Mediator;
using MVC.UI;
using MVC.Unity;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.Managers
{
    public abstract class BaseWindowMediator
    {
        [Inject] protected IWindowsManager _windowManager;
        [Inject] private UILinkStorageManager _uiLinkStorageManager;

        /// <summary>
        /// Keys registered through LinkUIKey, kept so UnlinkUIs can release each one in order.
        /// </summary>
        private readonly Queue<UILinkKey> _linkedKeys;

        private readonly OneListener<WindowId> _onWindowDisplayed = new OneListener<WindowId>();

        private WindowData _data;

        private UICanvasLayer _layer;

        /// <summary>
        /// Decides whether Show makes the view's back button visible.
        /// </summary>
        protected bool _withPath;

        protected BaseWindowMediator()
        {
            _linkedKeys = new Queue<UILinkKey>();
        }

        public event Action<WindowId> WINDOW_DISPLAYED
        {
            add { _onWindowDisplayed.Add(value); }
            remove { _onWindowDisplayed.Remove(value); }
        }

        public virtual void Initialization(WindowId id, UICanvasLayer layer, WindowData data)
        {
            Id = id;
            _layer = layer;
            Data = data;
        }

        public bool WithPath
        {
            get { return _withPath; }
            set { _withPath = value; }
        }

        private bool IsDisplayed { get; set; }

        private bool IsAlreadyClosed { get; set; }

        public BaseWindowView View { get; protected set; }

        public WindowId Id { get; private set; }

        public WindowData Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        public virtual void Mediate(object value)
        {
            // A value that is not a BaseWindowView leaves View null, and every later step that
            // touches the view checks for that.
            View = value as BaseWindowView;

            SetView();

            // Fires the displayed event only on the first binding since the last Hide, so a later
            // Show does not fire it again.
            if (!IsDisplayed)
            {
                _onWindowDisplayed.Invoke(Id);
                IsDisplayed = true;
            }

            if (View != null)
            {
                View.CLOSE_BUTTON_CLICK += OnCloseButton;
            }

            if (View != null)
            {
                View.BACK_BUTTON_CLICK += Back;
            }
        }

        public virtual void UnMediate()
        {
            if (View != null)
            {
                View.CLOSE_BUTTON_CLICK -= OnCloseButton;
            }

            if (View != null)
            {
                View.BACK_BUTTON_CLICK -= Back;
            }

            UnlinkUIs();
        }

        public void Show()
        {
            if (View != null)
            {
                // Re-arms IntentClose so the close hook can run again after this showing.
                IsAlreadyClosed = false;
                View.BackButtonEnabled = _withPath;
                ShowStart();
                ShowEnd();

                if (!IsDisplayed)
                {
                    _onWindowDisplayed.Invoke(Id);
                    IsDisplayed = true;
                }
            }
        }

        public void Hide()
        {
            HideStart();
            HideEnd();

            IsDisplayed = false;
            // Runs the close hook unless Back, the close button or Close already ran it since the
            // last Show.
            IntentClose();
        }

        public virtual void ShowStart()
        {
            ShowView();
        }

        public virtual void ShowEnd()
        {
        }

        public virtual void HideStart()
        {
            HideView();
        }

        public virtual void HideEnd()
        {
        }

        protected virtual void OnIntentClose()
        {
        }

        protected virtual void Back()
        {
            IntentClose();
            _windowManager.Back(Id);
        }

        protected virtual void OnCloseButton()
        {
            IntentClose();
            // The close button passes true for queue removal, while Close defaults to false.
            _windowManager.Close(Id, true);
        }

        protected void Close(bool removeFromQueue = false)
        {
            IntentClose();
            _windowManager.Close(Id, removeFromQueue);
        }

        /// <summary>
        /// Guards OnIntentClose so that each close path triggers it at most once per showing; only
        /// Show clears the guard.
        /// </summary>
        private void IntentClose()
        {
            if (IsAlreadyClosed)
            {
                return;
            }

            OnIntentClose();
            IsAlreadyClosed = true;
        }

        public virtual void HideView()
        {
            if (View != null)
            {
                View.Hide();
            }
        }

        public virtual void ShowView()
        {
            if (View != null)
            {
                View.Show();
            }
        }

        protected virtual void SetView()
        {
            if (View != null)
            {
                _layer.Add(View);
            }
        }

        public virtual void Dispose()
        {
            View = null;
            Data = null;
        }

        protected void LinkUIKey(UILinkKey key, Component component)
        {
            // The key is queued before linking so that UnlinkUIs, called from UnMediate, can
            // release it.
            _linkedKeys.Enqueue(key);

            _uiLinkStorageManager.Link(key, component);
        }

        protected void UnlinkUIs()
        {
            foreach (var key in _linkedKeys)
            {
                _uiLinkStorageManager.Unlink(key);
            }

            // Clearing stops a later UnlinkUIs from releasing the same keys twice.
            _linkedKeys.Clear();
        }
    }

    public abstract class BaseWindowMediator<T> : BaseWindowMediator, IMediator, IWindowMediator<T>
        where T : BaseWindowView
    {
        public T Target
        {
            // Returns null when the bound view is not a T.
            get { return View as T; }
            set { View = value; }
        }

        void IWindowMediator<T>.Show()
        {
            Show();
        }
    }
}
