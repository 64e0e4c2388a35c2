/*
 * Copies the settings panel's toggle states into the Logger's static enable flags each time this
 * component is enabled. Each assigned toggle's isOn value overwrites the matching flag.
 * ConsoleWindow's per-flag methods write the same flags, so whichever runs last decides the value.
 */
namespace Common.Utilities.Console
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Class for setting console log enables.
    /// </summary>
    public class ConsoleWindowSettings : MonoBehaviour
    {
        /// <summary>
        /// Every toggle is optional. One left unassigned in the Inspector is skipped, and its
        /// Logger flag keeps whatever value it already had.
        /// </summary>
        [SerializeField]
        [BoolToggle]
        private Toggle _toggleLogEnabled;

        [SerializeField]
        [BoolToggle]
        private Toggle _toggleWarningEnabled;

        [SerializeField]
        [BoolToggle]
        private Toggle _toggleErrorEnabled;

        [SerializeField]
        [BoolToggle]
        private Toggle _toggleExceptionEnabled;

        [BoolToggle]
        [SerializeField]
        private Toggle _toggleUnityLogEnabled;

        [BoolToggle]
        [SerializeField]
        private Toggle _toggleUnityWarningEnabled;

        [BoolToggle]
        [SerializeField]
        private Toggle _toggleUnityErrorEnabled;

        [SerializeField]
        [BoolToggle]
        private Toggle _toggleUnityExceptionEnabled;

        [BoolToggle]
        [SerializeField]
        private Toggle _toggleLogAssert;

        [SerializeField]
        [BoolToggle]
        private Toggle _toggleShowFPS;

        /// <summary>
        /// Runs on every enable, not only the first, so reopening the panel re-applies the toggles
        /// and replaces any flag changed elsewhere while it was disabled.
        /// </summary>
        private void OnEnable()
        {
            // The implicit bool test is Unity's object check, so it is false for both a null
            // toggle and a destroyed one.
            if (this._toggleLogEnabled)
            {
                Logger.LogEnabled = this._toggleLogEnabled.isOn;
            }

            if (this._toggleWarningEnabled)
            {
                Logger.WarningEnabled = this._toggleWarningEnabled.isOn;
            }

            if (this._toggleErrorEnabled)
            {
                Logger.ErrorEnabled = this._toggleErrorEnabled.isOn;
            }

            if (this._toggleExceptionEnabled)
            {
                Logger.ExceptionEnabled = this._toggleExceptionEnabled.isOn;
            }

            // The Unity-prefixed toggles feed separate Unity* flags, independent of the Logger's
            // own Log, Warning, Error and Exception flags.
            if (this._toggleUnityLogEnabled)
            {
                Logger.UnityLogEnabled = this._toggleUnityLogEnabled.isOn;
            }

            if (this._toggleUnityWarningEnabled)
            {
                Logger.UnityWarningEnabled = this._toggleUnityWarningEnabled.isOn;
            }

            if (this._toggleUnityErrorEnabled)
            {
                Logger.UnityErrorEnabled = this._toggleUnityErrorEnabled.isOn;
            }

            if (this._toggleUnityExceptionEnabled)
            {
                Logger.UnityExceptionEnabled = this._toggleUnityExceptionEnabled.isOn;
            }

            if (this._toggleLogAssert)
            {
                Logger.AssertEnabled = this._toggleLogAssert.isOn;
            }

            if (this._toggleShowFPS)
            {
            }
        }
    }
}
