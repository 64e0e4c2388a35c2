using Pirates.Records;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The step that handles one requirement of a validated action; the manager creates it for
    /// the requirement's type and hands it the requirement.
    /// </summary>
    public class ActionRequirement : ActionBase
    {
        public RequirementItemRecord RequirementItemRecord { get; set; }
    }
}
