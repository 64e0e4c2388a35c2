/*
 * Guide step for a resource mine with resource id 3. It jumps to step 27 if one exists, uses keys
 * tutorial24 and tutorial25, and adds no extra character line.
 */
using Pirates.Types;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep27 : TutorialGuideStep
    {
        public TutorialStep27() : base(BuildingType.ResourceMine, 3) { }

        protected override int NextStep { get { return 27; } }
        protected override bool IsNeedSecondCharacter { get { return false; } }
        protected override string CharacterLocalizationKey { get { return "tutorial24"; } }
        protected override string CompleteGuideLocalizationKey { get { return "tutorial25"; } }
    }
}
