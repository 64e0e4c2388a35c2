/*
 * Outcome of a requirement check: a valid flag, a message key, and the actor and item records
 * involved.
 */
using Pirates.Records;

namespace Pirates.Managers
{
    public struct ValidationResult
    {
        public bool IsValid;
        public string MessageKey;
        public RequirementActorRecord ActorRecord;
        public RequirementItemRecord CurrentItemRecord;
        public RequirementItemRecord RequirementItemRecord;
    }
}
