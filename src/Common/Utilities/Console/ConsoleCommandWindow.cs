namespace Common.Utilities.Console
{
    using System;
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Window of usable command.
    /// </summary>
    public class ConsoleCommandWindow : MonoBehaviour
    {
        /// <summary>
        /// container of command instances.
        /// </summary>
        [SerializeField]
        private Transform _container;

        /// <summary>
        /// instance object of command
        /// </summary>
        [SerializeField]
        private CommandParametrComponent _instantiateObject;

        /// <summary>
        /// holder of command name
        /// </summary>
        [SerializeField]
        private Text _command;

        /// <summary>
        /// holder of command description
        /// </summary>
        [SerializeField]
        private Text _description;

        /// <summary>
        /// command data
        /// </summary>
        private CommandSummary _commandSummary;

        /// <summary>
        /// Gets or sets data of command.
        /// </summary>
        public CommandSummary CommandSummary
        {
            get
            {
                return this._commandSummary;
            }

            set
            {
                // Storing first keeps Send using the same summary whose rows are built below.
                _commandSummary = value;

                this._command.text = "Command: " + value.name;
                this._description.text = "Description: " + value.description;

                this.Clear();
                this.Set(value);
            }
        }

        /// <summary>
        /// clear command data inside container
        /// </summary>
        private void Clear()
        {
            // Only active children are destroyed, so an inactive template kept in the container
            // survives each rebuild.
            foreach (Transform tr in this._container)
            {
                if (tr.gameObject.activeSelf)
                {
                    // Destruction is deferred to the end of the frame, so the old rows are still
                    // children while the new ones are added.
                    DestroyObject(tr.gameObject);
                }
            }
        }

        /// <summary>
        /// Sets command symmary on container
        /// </summary>
        /// <param name="value">Current command symmary data.</param>
        private void Set(CommandSummary value)
        {
            if (this._instantiateObject != null)
            {

                // инстансим по .params от команды
                foreach (var command in value.paramsData)
                {
                    // One row per declared parameter, in declaration order, which is the argument
                    // order Send uses.
                    var instance = Instantiate(this._instantiateObject);

                    var iconSceleton = instance.GetComponent<CommandParametrComponent>();
                    iconSceleton.AdminParamData = command;
                    instance.transform.SetParent(this._container, false);
                    // Rows are activated explicitly because Clear and Send only treat active
                    // children as parameters.
                    instance.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Sends command to the selector.
        /// </summary>
        public void Send()
        {
            // Builds "/name " followed by space-joined parameter values, e.g. "/give 5 gold"; with
            // no parameters the text keeps a trailing space.
            var command = '/' + this._commandSummary.name + ' ';
            // GetComponentsInChildren skips inactive objects and can pick up nested components,
            // not only direct rows.
            var comp = this._container.GetComponentsInChildren<CommandParametrComponent>();
            if (comp != null)
            {
                command += string.Join(" ", comp.Where(x => x.gameObject.activeSelf).Select(x => x.Value).ToArray());
            }
            else
            {
                throw new ArgumentNullException();
            }

            ConsoleCore.Send(command);
        }
    }
}
