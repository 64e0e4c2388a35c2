/*
 * World map HUD view with exit, navigate-to, go-home and to-home-archipelago button events, plus
 * an ENTER event that carries an int. Every event stores its handlers in a OneListener field
 * rather than a delegate. OnEnable hooks the four button listeners to their buttons through
 * UIUtils, and OnDisable unhooks the same four. HUDMapWorldMediator subscribes to all five events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI {
    public class HUDMapWorldView : MonoBehaviour {
        public event Action EXIT {
            add { _exitListener.Add( value ); }
            remove { _exitListener.Remove( value ); }
        }

        public event Action NAVIGATE_TO {
            add { _navigateToListener.Add( value ); }
            remove { _navigateToListener.Remove( value ); }
        }

        public event Action GO_HOME {
            add { _goHomeListener.Add( value ); }
            remove { _goHomeListener.Remove( value ); }
        }

        /// <summary>
        /// Unlike the other events, ENTER carries an int, which the mediator treats as a server id.
        /// Its listener is not hooked to a button in OnEnable.
        /// </summary>
        public event Action< int > ENTER {
            add { _enterListener.Add( value ); }
            remove { _enterListener.Remove( value ); }
        }

        public event Action TO_HOME_ARCHIPELAGO
        {
            add { _toHomeArchipelagoListener.Add( value ); }
            remove { _toHomeArchipelagoListener.Remove( value ); }
        }

        /// <summary>
        /// Hooks each button listener whenever the view becomes active. The handlers stay in the
        /// listener fields between enable cycles.
        /// </summary>
        void OnEnable() {
            UIUtils.AddClickListener( _exitButton, _exitListener );
            UIUtils.AddClickListener( _navigateToButton, _navigateToListener );
            UIUtils.AddClickListener( _toHomeButton, _goHomeListener );
            UIUtils.AddClickListener(_toHomeArchipelagoButton, _toHomeArchipelagoListener);
        }

        /// <summary>
        /// Mirrors OnEnable, unhooking the same four button listeners.
        /// </summary>
        void OnDisable() {
            UIUtils.RemoveClickListener( _exitButton, _exitListener );
            UIUtils.RemoveClickListener( _navigateToButton, _navigateToListener );
            UIUtils.RemoveClickListener( _toHomeButton, _goHomeListener );
            UIUtils.RemoveClickListener( _toHomeArchipelagoButton, _toHomeArchipelagoListener );
        }

        readonly OneListener         _exitListener     = new OneListener();
        readonly OneListener         _navigateToListener     = new OneListener();
        readonly OneListener         _goHomeListener         = new OneListener();
        /// <summary>
        /// Generic listener holder backing the int-carrying ENTER event.
        /// </summary>
        readonly OneListener< int >  _enterListener          = new OneListener< int >();
        readonly OneListener         _toHomeArchipelagoListener = new OneListener();

        [SerializeField]    Button   _exitButton;
        [SerializeField]    Button   _navigateToButton;
        [SerializeField]    Button   _toHomeButton;
        [SerializeField]    Button   _toHomeArchipelagoButton;
    }
}
