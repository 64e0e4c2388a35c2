/*
 * Guide step for a resource mine with resource id 5. It jumps to step 28 if one exists, uses keys
 * tutorial26 and tutorial27, and adds no extra character line.
 */
using Pirates.Types;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep28 : TutorialGuideStep
    {
        public TutorialStep28() : base(BuildingType.ResourceMine, 5) { }

        protected override int NextStep { get { return 28; } }
        protected override bool IsNeedSecondCharacter { get { return false; } }
        protected override string CharacterLocalizationKey { get { return "tutorial26"; } }
        protected override string CompleteGuideLocalizationKey { get { return "tutorial27"; } }
    }
}
