/*
 * One timed notification entry. SetData fills the icon, title, description and pooled ResourceView
 * children, then sets a deadline _timeToShow seconds ahead in unscaled time. LateUpdate advances
 * the fill image and deactivates the object once the deadline passes. A click or StopView
 * deactivates it early. Every deactivation runs OnDisable, which raises OnDisabled so the owner
 * can drop the item from its queue.
 */
using Pirates.UI.HudNotification.Data;
using Pirates.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Notification
{
    public class NotificationItemView : MonoBehaviour
    {
        [SerializeField]
        Image _icon;

        [SerializeField]
        Text _title;

        [SerializeField]
        Text _description;

        [SerializeField]
        GameObject _descriptionWrapper;

        [SerializeField]
        GameObject _resourceWrapper;

        [SerializeField]
        ResourceView _resourceView;

        [SerializeField]
        Button _button;

        [SerializeField]
        Image _fillImage;

        /// <summary>
        /// Unscaled time at which the item hides. It is set by SetData.
        /// </summary>
        float _timer;
        /// <summary>
        /// Display duration in seconds, used for both the deadline and the fill ratio.
        /// </summary>
        float _timeToShow = 2.0f;

        List<ResourceView> _resourceItem = new List<ResourceView>();

        /// <summary>
        /// Raised from OnDisable on every deactivation. NotificationHudView uses it to remove the
        /// item from its queue.
        /// </summary>
        public event System.Action<NotificationItemView> OnDisabled;

        void OnDisabledHandler()
        {
            if (OnDisabled != null)
                OnDisabled(this);
        }

        void Start()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(OnItemClick);
            }
        }

        void LateUpdate()
        {
            // Uses unscaled time, so the countdown keeps running when Time.timeScale is changed.
            if (Time.unscaledTime > _timer)
            {
                gameObject.SetActive(false);
            }
            else if(_fillImage)
            {
                // Fill grows from 0 to 1 across the display time. With _timeToShow 2 and 0.5 s
                // since SetData, the expression is (2 - (t0 + 2) + t0 + 0.5) / 2, which is 0.25.
                _fillImage.fillAmount = (_timeToShow - _timer + Time.unscaledTime) / _timeToShow;
            }
        }

        void OnDestroy()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnItemClick);
            }
        }

        void OnDisable()
        {
            OnDisabledHandler();
        }

        void OnItemClick()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        IEnumerator WaitAndDisable()
        {
            yield return new WaitForSeconds(_timeToShow);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides every pooled resource view. Destroyed entries are skipped.
        /// </summary>
        void DisableAllResourceItems()
        {
            foreach (var rit in _resourceItem)
            {
                if (!rit) continue;
                rit.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the first inactive pooled view after reactivating it. Otherwise it instantiates
        /// a new view, adds it to the pool and returns it, or returns null when the clone is falsy.
        /// </summary>
        ResourceView GetResourceItem()
        {
            foreach (var rit in _resourceItem)
            {
                if (!rit) continue;
                if (!rit.gameObject.activeSelf)
                {
                    rit.gameObject.SetActive(true);
                    return rit;
                }
            }
            var sit = Instantiate(_resourceView);
            if (!sit) return null;

            _resourceItem.Add(sit);
            return sit;
        }

        public void SetData(HudMessage message)
        {
            if (!message) return;

            if (_icon && message.Icon != null)
            {               
                AsyncImageUtils.SetSprite(_icon, message.Icon);
            }
                

            // An empty title leaves the previous text, which matters for a reused item.
            if(_title && !string.IsNullOrEmpty(message.Title))
            {
                _title.text = message.Title;
            }

            var isDescEmpy = string.IsNullOrEmpty(message.Description);

            if (_description)
            {
                // The wrapper is only toggled when _description is assigned. An empty description
                // hides it.
                _descriptionWrapper.gameObject.SetActive(!isDescEmpy);
                _description.text = message.Description;
            }

            // Pooled views are hidden first, so rows from a previous message do not stay visible.
            // Each resource then reactivates one row.
            DisableAllResourceItems();
            var hasResources = !message.Resources.IsNullOrEmpty();
            if(hasResources)
            {
                foreach(var it in message.Resources)
                {
                    var ress = GetResourceItem();
                    if (!ress) continue;

                    ress.gameObject.SetActive(true);
                    // Reparenting keeps local values (false), so the row takes its layout from the
                    // wrapper.
                    ress.transform.SetParent(_resourceWrapper.transform, false);
                    ress.SetContent(it);
                }
            }

            _resourceWrapper.SetActive(hasResources);

            // Restarting the deadline gives a reused item the full display time again.
            _timer = Time.unscaledTime + _timeToShow;
            if(_fillImage)
            {
                _fillImage.fillAmount = 0.0f;
            }
        }

        /// <summary>
        /// Used by NotificationHudView to evict the oldest entry. Deactivation raises OnDisabled as
        /// usual.
        /// </summary>
        public void StopView()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
    }
}
