/*
 * Manager that, once Initialize runs, adds its Update method to the inherited TICK event. It keeps
 * an inspector-set key code, Num Lock by default, behind a protected property, and receives a
 * windows manager by injection.
 */
using UnityEngine;
using Common;
using Injection;
using Pirates.UI;

namespace Pirates.Managers {
    public class NetLogManager : global::Managers.Manager {

        #region Properties

        protected KeyCode OpenKeyCode {
            get {
                return _openKeyCode;
            }
            set {
                _openKeyCode = value;
            }
        }

        #endregion

        #region Inject

        [Inject]
        protected IWindowsManager    _windowsManager;

        #endregion

        #region Overrided methods
        protected override void Initialize() {
            // The base setup runs first, and only then is Update added to TICK.
            base.Initialize();
            TICK += Update;
        }

        protected void Update() { }

        #endregion

        #region Private fields

        [SerializeField]
        protected KeyCode _openKeyCode = KeyCode.Numlock;

        #endregion
    }
}
