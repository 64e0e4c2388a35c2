/*
 * Plain data holders with public auto-properties and no behavior. MonsterAttackEntity groups
 * display strings, async sprites, visibility flags and nested entities into top info, user panel,
 * attack/defence, bonuses and bottom panel regions. ProgressBarEntity and ReportTrophyEntity are
 * the nested value types it carries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity {
  public class MonsterAttackEntity {
    #region TOP INFO
    public string WinDefeatText { get; set; }
    public AsyncSprite Banner { get; set; }
    public string LocationTitleText { get; set; }
    public string LocationValueText { get; set; }
    public string CoordinatesTitleText { get; set; }
    public string CoordinatesValueLabel { get; set; }
    public string DateText { get; set; }
    public string TimeText { get; set; }
    public string TrophyText { get; set; }
    /// <summary>
    /// This flag is separate from Trophy, so the container's visibility does not follow from
    /// whether the list is empty.
    /// </summary>
    public bool TrophyContainerEnable { get; set; }
    public List<ReportTrophyEntity> Trophy { get; set; }
    #endregion

    #region User Panel
    public string BattleResultTitle { get; set; }
    public string HeroName { get; set; }
    public AsyncSprite HeroAvatar { get; set; }
    public string HeroLevelTitle { get; set; }
    public string HeroLevelValue { get; set; }
    public string HeroExperienceTitle { get; set; }
    public string HeroEnergyTitle { get; set; }
    public string MonsterLiveTitle { get; set; }
    /// <summary>
    /// The three bars share one type, and each instance carries its own ranges.
    /// </summary>
    public ProgressBarEntity HeroExperienceProgress { get; set; }
    public ProgressBarEntity HeroEnergyProgress { get; set; }
    public ProgressBarEntity MonsterProgress { get; set; }
    public ReportBonusEntity SimpleStrike { get; set; }
    public ReportBonusEntity CriticalStrike { get; set; }
    #endregion

    #region ATTACK / DEFENCE
    public ReportPlayerEntity LeftAttackDefenceData { get; set; }
    public ReportPlayerEntity RightAttackDefenceData { get; set; }
    #endregion

    #region BONUSES
    /// <summary>
    /// These three flags are independent of each other and of Bonuses. Nothing here keeps them
    /// consistent with whether the list is empty, so whoever fills the entity must set them
    /// together.
    /// </summary>
    public bool BonusesEnable { get; set; }
    public string BonusesLabel { get; set; }
    public string NoBonusesText { get; set; }
    public bool BonusesInfoEnable { get; set; }
    public bool BonusesEmptyEnable { get; set; }
    public List<ReportBonusEntity> Bonuses { get; set; }
    #endregion

    #region BOTTOM PANEL
    public string FullReportButtonText { get; set; }
    public bool FullReportButtonEnable { get; set; }
    public bool RightArrowEnable { get; set; }
    public bool LeftArrowEnable { get; set; }
    #endregion
  }

  /// <summary>
  /// Holds two independent ranges, each with a minimum, a maximum and a current value. The minimums
  /// are int while the maximums and values are long, so only the upper ends can exceed the int
  /// range.
  /// </summary>
  public class ProgressBarEntity {
    #region First values data
    public string Label { get; set; }
    public int MinValue { get; set; }
    public long MaxValue { get; set; }
    public long Value { get; set; }
    #endregion

    #region Second values data
    public int SecondMinValue { get; set; }
    public long SecondMaxValue { get; set; }
    public long SecondValue { get; set; }
    #endregion
  }

  public class ReportTrophyEntity {
    public int Id { get; set; }
    public int Level { get; set; }
    public string Time { get; set; }
    /// <summary>
    /// Count is display text and Quantity is a number. Neither is derived from the other here.
    /// </summary>
    public string Count { get; set; }
    public int Quantity { get; set; }
    public AsyncSprite IconSprite { get; set; }
    public AsyncSprite BackgroundSprite { get; set; }
  }
}
