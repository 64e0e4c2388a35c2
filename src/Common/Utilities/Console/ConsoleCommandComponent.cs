namespace Common.Utilities.Console
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// COMMAND SHOWER.
    /// </summary>
    public class ConsoleCommandComponent : MonoBehaviour
    {
        /// <summary>
        /// Command name holder.
        /// </summary>
        [SerializeField]
        private Text text;

        /// <summary>
        /// command window
        /// </summary>
        [SerializeField]
        private ConsoleCommandWindow _commandWindow;

        /// <summary>
        /// symmary data of command
        /// </summary>
        private CommandSummary _commandSummary;

        /// <summary>
        /// Gets or sets command data.
        /// </summary>
        public CommandSummary CommandSymmary
        {
            get
            {
                return this._commandSummary;
            }

            set
            {
                if (text)
                {
                    // The label is written only when assigned; the summary is stored either way.
                    text.text = value.name.ToString();
                }

                this._commandSummary = value;
            }
        }

        /// <summary>
        /// Shows command on window.
        /// </summary>
        public void Show()
        {
            // Hands this command to the shared window, which rebuilds its parameter rows.
            this._commandWindow.CommandSummary = this._commandSummary;
        }

    }
}
