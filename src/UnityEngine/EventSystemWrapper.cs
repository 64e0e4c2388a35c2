/*
 * Keeps one static EventSystem, set by each wrapper's Awake so the last one to wake wins, and
 * routes UI pointer checks through it. Callers disable UI events by registering string ids. The
 * system is re-enabled only when no id remains.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Швидкий доступ до EventSystem. Якщо кілька систем, оновлює посилання для обробки під мишкою
    /// </summary>
    [RequireComponent( typeof( EventSystem ) )]
    public class EventSystemWrapper : MonoBehaviour
    {
        #region Current

        private static EventSystem _current;

        public static EventSystem current
        {
            get { return _current; }
            set
            {
                // Null assignments are ignored, so current keeps the last non-null system.
                if( value != null )
                    _current = value;
            }
        }

        #endregion Current

        [SerializeField]
        private EventSystem _eventSystem;

        private static readonly HashSet< string > _hashSet = new HashSet< string >();

        /// <summary>
        /// A disabled system also reports true, so callers treat it as a pointer over UI.
        /// </summary>
        public static bool IsPointerOverGameObject() { return current.IsPointerOverGameObject() || !current.enabled; }

        public static bool IsPointerOverGameObject( int pointerId ) { return current.IsPointerOverGameObject( pointerId ) || !current.enabled; }

        public static void SetEnable( string id, bool value )
        {
            // Ids form a set: disabling "a" twice and then enabling it once re-enables the system.
            if( value )
                _hashSet.Remove( id );
            else _hashSet.Add( id );
            //setup
            current.enabled = _hashSet.Count == 0;
        }

        public static void SetEnable()
        {
            _hashSet.Clear();
            current.enabled = _hashSet.Count == 0;
        }

        private void Awake()
        {
            if( _eventSystem == null )
                _eventSystem = GetComponent< EventSystem >();
            current = _eventSystem;
        }
    }
}
