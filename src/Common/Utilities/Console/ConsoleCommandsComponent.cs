namespace Common.Utilities.Console
{
    using System.Linq;

    using UnityEngine;

    /// <summary>
    /// Creates command object on component.
    /// </summary>
    public class ConsoleCommandsComponent : MonoBehaviour
    {
        /// <summary>
        /// instance of commmand window
        /// </summary>
        [SerializeField]
        private ConsoleCommandWindow _instantiateObject;

        /// <summary>
        /// Collection of command symmary
        /// </summary>
        public CommandSummary[] commands;

        /// <summary>
        /// Unity's OnEnable.
        /// </summary>
        protected void OnEnable()
        {
            // The selector may not be ready yet; in that case this list is not rebuilt on access
            // level changes until it is re-enabled.
            if (ConsoleCore._consoleSelector != null)
            {
                ConsoleCore._consoleSelector.OnAccessLevelChange += this.OnChangeAccessLevel;
            }
        }

        /// <summary>
        /// Unity's OnDisable.
        /// </summary>
        protected void OnDisable()
        {
            if (ConsoleCore._consoleSelector != null)
            {
                ConsoleCore._consoleSelector.OnAccessLevelChange -= this.OnChangeAccessLevel;
            }
        }

        /// <summary>
        /// On change access level
        /// </summary>
        /// <param name="accessLevel">access level value</param>
        public void OnChangeAccessLevel(int accessLevel)
        {
            // Rebuilds from scratch each time, so lowering the level also removes commands that
            // are no longer allowed.
            this.ClearCommands();

            if (this._instantiateObject != null)
            {
                // Commands whose level is at or below the given level are shown; a null commands
                // array throws here.
                foreach (var command in this.commands.Where(x=> x.acccessLevel <= accessLevel))
                {
                    var instance = Instantiate(this._instantiateObject);

                    var iconSceleton = instance.GetComponent<ConsoleCommandWindow>();
                    iconSceleton.CommandSummary = command;
                    instance.transform.SetParent(this.transform, false);
                    instance.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Deletes all command window data.
        /// </summary>
        public void ClearCommands()
        {
            // Only active children are removed, keeping any inactive template under this
            // transform.
            foreach (Transform tr in this.transform)
            {
                if (tr.gameObject.activeSelf)
                {
                    DestroyObject(tr.gameObject);
                }
            }
        }
    }
}
