
/*
 * Localized labels for the bonus popup: a button label and a bonus text for each of four sources,
 * plus the close text.
 */
namespace Pirates.UI.InfoBonusData
{
    public class BonusInfoLocalization : OverrodeOperator
    {
        public string Artifacts { get; set; }
        public string ArtifactsBns { get; set; }
        public string Researches { get; set; }
        public string ResearchesBns { get; set; }
        public string Skills { get; set; }
        public string SkillsBns { get; set; }
        public string Vip { get; set; }
        public string VipBns { get; set; }
        public string Close { get; set; }
    }
}
