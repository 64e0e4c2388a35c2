/*
 * Shared base for inbox entry views. It stores the message Id, shows, hides and reparents the
 * entry, and collects info, read and apply subscriptions in listener objects that subclasses
 * invoke with that Id.
 */
#region

using System;
using UnityEngine;

#endregion

namespace Pirates.UI.Views
{
    public abstract class InBoxMessageBaseView : MonoBehaviour, IInBoxMessageBaseView
    {
        #region Variables

        protected OneListener<long> _onInfoListener = new OneListener<long>();
        protected OneListener<long> _onReadListener = new OneListener<long>();
        protected OneListener<long> _onApplyListener = new OneListener<long>();

        #endregion

        public event Action<long> OnInfoClick
        {
            add { _onInfoListener.Add(value); }
            remove { _onInfoListener.Remove(value); }
        }

        public event Action<long> OnReadClick
        {
            add { _onReadListener.Add(value); }
            remove { _onReadListener.Remove(value); }
        }

        public event Action<long> OnApplyClick
        {
            add { _onApplyListener.Add(value); }
            remove { _onApplyListener.Remove(value); }
        }

        #region Properties

        public long Id { get; set; }

        #endregion

        #region Methods

        public virtual void SetData(MessageBase message)
        {
            Id = message.Id;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity defers the destroy to the end of the frame, so ReleaseEvents still runs. After it,
        /// the event accessors would dereference null, so subscribe only before Destroy.
        /// </summary>
        public void Destroy()
        {
            DestroyObject(gameObject);
            ReleaseEvents();
        }

        /// <summary>
        /// Passing false keeps the entry's local position, rotation and scale, so it lays out
        /// inside the new parent instead of keeping its world placement.
        /// </summary>
        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
        }

        protected virtual void ReleaseEvents()
        {
            _onApplyListener = null;
            _onInfoListener = null;
            _onReadListener = null;
        }

        #endregion
    }
}
