using Locations.Components;
using Locations;
using Pirates.Types;

namespace Pirates.UI.ProgressPanel
{
    /// <summary>
    /// Process
    /// </summary>
    public class Process : OverrodeOperator
    {
        /// <summary>
        /// Gets or sets the ID of the object.
        /// </summary>
        /// <value>The object ID.</value>
        public int ObjectID { get; set; }

        /// <summary>
        /// Gets or sets the remaining time component.
        /// </summary>
        /// <value>The remaining time component.</value>
        public IRemainingTime IRemainingTime { get; set; }

        /// <summary>
        /// Gets or sets the type of the process.
        /// </summary>
        /// <value>The type of the process.</value>
        public ProcessType ProcessType { get; set; }

        /// <summary>
        /// Gets or sets the condition.
        /// </summary>
        /// <value>The condition.</value>
        public ProcessCondition Condition { get; set; }

        /// <summary>
        /// Gets or sets the parent manager.
        /// </summary>
        /// <value>The parent manager.</value>
        public ILocationProcess ParentManager { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is clan member.
        /// </summary>
        /// <value><c>true</c> if this instance is clan member; otherwise, <c>false</c>.</value>
        public bool IsInClan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is help requested status.
        /// </summary>
        /// <value><c>true</c> if this instance is help requested status; otherwise, <c>false</c>.</value>
        public bool IsHelpRequested { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is under attack.
        /// </summary>
        /// <value><c>true</c> if this instance is under attack; otherwise, <c>false</c>.</value>
        public bool IsUnderAttack { get;set;}
    }
}
