/*
 * Unity view for the active-fights button and its count bubble. Clicks reach FIGHTS subscribers
 * through a OneListener, which is attached to the button only while the component is enabled. All
 * subscribers are removed when the view is destroyed.
 */
using System;
using Pirates.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class HUDBattleActiveView : MonoBehaviour
    {
        [SerializeField]
        private Button _fightsButton;

        [SerializeField]
        private NotificationBubbleComponentView _fightButtonCount;

        public event Action FIGHTS
        {
            add
            {
                _fightsListener.Add(value);
            }
            remove
            {
                _fightsListener.Remove(value);
            }
        }

        /// <summary>
        /// The FIGHTS accessors forward to this listener instead of keeping a delegate field.
        /// </summary>
        private readonly OneListener _fightsListener = new OneListener();

        public int Count
        {
            set
            {
                // Write-only. A zero or negative count hides the bubble, but the value is still
                // passed to it.
                _fightButtonCount.Visible = value > 0;

                _fightButtonCount.SetValue = value;
            }
        }

        public bool Active
        {
            get
            {
                return _fightsButton.gameObject.activeSelf;
            }
            set
            {
                _fightsButton.gameObject.SetActive(value);
            }
        }

        void OnDestroy()
        {
            _fightsListener.RemoveAll();
        }

        void OnEnable()
        {
            UIUtils.AddClickListener(_fightsButton, _fightsListener);
        }

        void OnDisable()
        {
            UIUtils.RemoveClickListener(_fightsButton, _fightsListener);
        }
    }
}
