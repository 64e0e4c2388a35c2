/*
 * View for the archipelago map HUD. It exposes each button press as an event, shows coordinates,
 * distance and counters for garrisons and marches, fades the go-home button by distance, and
 * rotates a direction arrow. Each event stores its handlers in a OneListener field. OnEnable hooks
 * those listeners to their buttons through UIUtils, and OnDisable unhooks them again. Callers push
 * data through the write-only properties and the Update methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI {
    public class HUDMapArchipelagoView : MonoBehaviour {
        /// <summary>
        /// Event accessors forward add and remove to the matching OneListener field. OnEnable
        /// connects that field to a button, so handlers can be added before or after the view is
        /// enabled.
        /// </summary>
        public event Action EXIT {
            add { _exitListener.Add(value); }
            remove { _exitListener.Remove(value); }
        }

        public event Action NAVIGATE_TO {
            add { _navigateToListener.Add(value); }
            remove { _navigateToListener.Remove(value); }
        }

        public event Action GO_HOME {
            add { _goHomeListener.Add(value); }
            remove { _goHomeListener.Remove(value); }
        }

        public event Action GO_WORLD {
            add { _goWorldListener.Add(value); }
            remove { _goWorldListener.Remove(value); }
        }

        public event Action FAVOURITE {
            add { _favouriteListener.Add(value); }
            remove { _favouriteListener.Remove(value); }
        }

        public event Action GARRISON {
            add { _garrisonListener.Add(value); }
            remove { _garrisonListener.Remove(value); }
        }

        public event Action MARCHES {
            add { _marchesListener.Add(value); }
            remove { _marchesListener.Remove(value); }
        }

        public event Action NAVIGATOR {
            add { _navigatorListener.Add(value); }
            remove { _navigatorListener.Remove(value); }
        }

        public event Action ENEMY_MARCHES
        {
            add { _enemyMarchesListener.Add(value); }
            remove { _enemyMarchesListener.Remove(value); }
        }

        /// <summary>
        /// A null value hides the enemy marches button. Otherwise the button is shown and receives
        /// both label and notification text. Unlike the two setters below, this one returns early
        /// when the button is not assigned.
        /// </summary>
        public ButtonWithNotificationData EnemyMarchesTime
        {
            set
            {
                if (null == _enemyMarchesButton) return;
                _enemyMarchesButton.gameObject.SetActive(null != value);
                if (null == value) return;
                _enemyMarchesNotificationText.text = value.Notification;
                _enemyMarchesButton.text = value.Label;
            }
        }

        /// <summary>
        /// Null hides the garrison button. Otherwise only the notification text is set, and the
        /// button label is left as it is.
        /// </summary>
        public ButtonWithNotificationData HasGarrisons
        {
            set
            {
                _garnisonButton.gameObject.SetActive(null != value);
                if (null == value) return;
                _garnisonNotificationText.text = value.Notification;
            }
        }

        /// <summary>
        /// Null hides the marches button. Otherwise the button receives both the label and the
        /// notification text.
        /// </summary>
        public ButtonWithNotificationData NearestMarchesTime
        {
            set
            {
                _marchesButton.gameObject.SetActive(null != value);
                if (null == value) return;
                _marchesButton.text = value.Label;
                _marchesNotificationText.text = value.Notification;
            }
        }

        /// <summary>
        /// For a cell at (12, 7) this writes "x:12, y:7". Nothing happens when no text is assigned.
        /// </summary>
        public void UpdateCoords( Point cell ) { if ( _coords ) _coords.text = string.Format( "x:{0}, y:{1}", cell.x, cell.y ); }

        /// <summary>
        /// The distance text is taken as given. The int distance only drives the go-home button's
        /// fade and clickability, and both are skipped when no canvas group is assigned.
        /// </summary>
        public void UpdateDistance( int distance, string text ) {
            if ( _distanceText ) _distanceText.text = text;
            if ( _toHomeButtonCanvasGroup ) {
                int minDistanceToShow = _navigatorMin;
                int maxDistanceToShow = _navigatorMax;
                // Width of the fade range: with the defaults 3 and 5 this is 2.
                int distanceValueThreshold = maxDistanceToShow - minDistanceToShow;
                // Below the minimum, the button is invisible and ignores clicks.
                if ( distance < minDistanceToShow ) {
                    _toHomeButtonCanvasGroup.alpha = 0f;
                    _toHomeButton.enabled          = false;
                }
                else {
                    _toHomeButton.enabled          = true;
                    // Alpha is the clamped distance's position within the range. With defaults,
                    // distance 3 gives 0 but the button is enabled, 4 gives 0.5, and 5 or more
                    // gives 1.
                    _toHomeButtonCanvasGroup.alpha = ( Mathf.Clamp( (float)distance, minDistanceToShow, maxDistanceToShow ) - minDistanceToShow ) / distanceValueThreshold;
                }
            }
        }

        public void UpdateDirection(Point from, Point to)
        {
            // Converts atan2 from radians to degrees. The y difference is negated, so moving from
            // (0,0) to (1,1) gives atan2(-1, 1), which is -45 degrees.
            float angle = 180.0f / (float)Math.PI * Mathf.Atan2(-(to.y - from.y), (to.x - from.x));
            // The inspector offset is added before the angle is applied as a Z rotation. With the
            // default 138, the -45 example becomes 93 degrees.
            Quaternion rotation = new Quaternion {eulerAngles = new Vector3(0, 0, angle + _arrowRotationOffset)};
            _arrowTransform.localRotation = rotation;
        }

        /// <summary>
        /// Unhooks every listener from its button, in the same order as OnEnable.
        /// </summary>
        void OnDisable() {
            UIUtils.RemoveClickListener( _exitButton, _exitListener );
            UIUtils.RemoveClickListener( _navigateToButton, _navigateToListener );
            UIUtils.RemoveClickListener( _toHomeButton, _goHomeListener );
            UIUtils.RemoveClickListener( _worldButton, _goWorldListener );
            UIUtils.RemoveClickListener( _favouriteButton, _favouriteListener );
            UIUtils.RemoveClickListener( _garnisonButton, _garrisonListener );
            UIUtils.RemoveClickListener( _marchesButton, _marchesListener );
            UIUtils.RemoveClickListener( _navigatorButton, _navigatorListener );
            UIUtils.RemoveClickListener( _enemyMarchesButton, _enemyMarchesListener );
        }

        /// <summary>
        /// Runs each time the view becomes active, hooking all nine listeners to their buttons.
        /// </summary>
        void OnEnable() {
            UIUtils.AddClickListener( _exitButton, _exitListener );
            UIUtils.AddClickListener( _navigateToButton, _navigateToListener );
            UIUtils.AddClickListener( _toHomeButton, _goHomeListener );
            UIUtils.AddClickListener( _worldButton, _goWorldListener );
            UIUtils.AddClickListener( _favouriteButton, _favouriteListener );
            UIUtils.AddClickListener( _garnisonButton, _garrisonListener );
            UIUtils.AddClickListener( _marchesButton, _marchesListener );
            UIUtils.AddClickListener( _navigatorButton, _navigatorListener );
            UIUtils.AddClickListener( _enemyMarchesButton, _enemyMarchesListener );
        }

        /// <summary>
        /// One readonly listener holder per event. These back the event accessors and are passed to
        /// UIUtils when hooking and unhooking buttons.
        /// </summary>
        readonly OneListener _exitListener        = new OneListener();
        readonly OneListener _navigateToListener  = new OneListener();
        readonly OneListener _goHomeListener      = new OneListener();
        readonly OneListener _goWorldListener     = new OneListener();
        readonly OneListener _favouriteListener   = new OneListener();
        readonly OneListener _garrisonListener    = new OneListener();
        readonly OneListener _marchesListener     = new OneListener();
        readonly OneListener _navigatorListener   = new OneListener();
        readonly OneListener _enemyMarchesListener   = new OneListener();

        [SerializeField] Button    _exitButton;
        [SerializeField] Button    _navigateToButton;
        [SerializeField] Text      _coords;
        [SerializeField] Button    _toHomeButton;
        [SerializeField] CanvasGroup _toHomeButtonCanvasGroup;
        [SerializeField] Text      _distanceText;
        [SerializeField] RectTransform   _arrowTransform;
        /// <summary>
        /// Added to the computed arrow angle in UpdateDirection.
        /// </summary>
        [SerializeField] float     _arrowRotationOffset = 138.0f;
        [SerializeField] Button    _worldButton;
        [SerializeField] Button    _favouriteButton;
        [SerializeField] ButtonLabel _garnisonButton;
        [SerializeField] Text       _garnisonNotificationText;
        [SerializeField] ButtonLabel _marchesButton;
        [SerializeField] Text       _marchesNotificationText;

        [SerializeField] Button   _navigatorButton;
        [SerializeField] ButtonLabel _enemyMarchesButton;
        [SerializeField] Text       _enemyMarchesNotificationText;

        /// <summary>
        /// Distance range over which UpdateDistance fades in the go-home button.
        /// </summary>
        [SerializeField] int     _navigatorMin = 3;
        [SerializeField] int     _navigatorMax = 5;
    }
}
