/*
 * Carries a name-change type together with the current name.
 */
namespace Net {
    public sealed class ChangeNameSummary {
        public ChangeNameType type;

        public string currentName;
	}
}
