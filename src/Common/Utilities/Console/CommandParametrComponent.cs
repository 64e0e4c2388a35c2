namespace Common.Utilities.Console
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Command params data holder.
    /// </summary>
    public class CommandParametrComponent : MonoBehaviour
    {
        /// <summary>
        /// Parametr name holder.
        /// </summary>
        [SerializeField]
        private Text param;

        /// <summary>
        /// Parametr description holder.
        /// </summary>
        [SerializeField]
        private Text description;

        /// <summary>
        /// Parametr value holder.
        /// </summary>
        [SerializeField]
        private Text value;

        /// <summary>
        /// admin param data
        /// </summary>
        private ParametrSummary _adminParamData;

        /// <summary>
        /// Gets or sets parametr data
        /// </summary>
        public ParametrSummary AdminParamData
        {
            get
            {
                return this._adminParamData;
            }

            set
            {
                this._adminParamData = value;
                // Setting this refreshes only the name and description labels; the value field is
                // left as typed, so reassigning data keeps any earlier input.
                this.param.text = value.name;
                this.description.text = value.description;
            }
        }

        /// <summary>
        /// Gets value's text.
        /// </summary>
        public string Value
        {
            get
            {
                // Returns an empty string when no value label is assigned, so a missing field
                // sends an empty argument instead of throwing.
                return this.value ? this.value.text : string.Empty;
            }
        }
    }
}
