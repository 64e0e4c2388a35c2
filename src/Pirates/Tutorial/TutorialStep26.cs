/*
 * Guide step for a resource mine with resource id 2. It jumps to step 26 if one exists, uses keys
 * tutorial20 and tutorial23, and adds the extra character line.
 */
using Pirates.Types;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep26 : TutorialGuideStep
    {
        public TutorialStep26() : base(BuildingType.ResourceMine, 2) { }

        protected override int NextStep { get { return 26; } }
        protected override bool IsNeedSecondCharacter { get{ return true; } }
        protected override string CharacterLocalizationKey { get { return "tutorial20"; } }
        protected override string CompleteGuideLocalizationKey { get { return "tutorial23"; } }
    }
}
