/*
 * Plain data holders for a PvP attack/defense report screen: localized strings, sprites,
 * visibility flags and nested lists, mostly split into a left and a right side. None of the
 * classes has any logic. Every member is an auto-property with a public setter, so whatever builds
 * a report fills these objects directly and nothing checks that related members agree.
 */
using UnityEngine;
using Pirates.UI.Windows;
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
    /// <summary>
    /// Most left/right pairs come in threes: a text, an "Enable" flag and, for the troop, bonus and
    /// player sections, both an "InfoEnable" and an "EmptyEnable" flag. Nothing here keeps a
    /// section's info and empty flags from both being true or both false, so the code that fills
    /// the entity decides which one is shown.
    /// </summary>
    public class ReportAttackDefensePVPEntity
    {
        public string WinDefeatText { get; set; }
        public AsyncSprite Banner { get; set; }
        public string LocationTitleText { get; set; }
        public string LocationValueText { get; set; }

        public string CoordinatesTitleText { get; set; }
        public string CoordinatesValueLabel { get; set; }
        public string DateText { get; set; }
        public string TimeText { get; set; }

        public string RewardsText { get; set; }
        public bool RewardsContainerEnable { get; set; }
        public List<ReportRewardEntity> Rewards { get; set; }

        /// <summary>
        /// The same player type serves for each side's main participant and for the entries of
        /// LeftSidePlayers and RightSidePlayers.
        /// </summary>
        public ReportPlayerEntity LeftAttackDefenceData { get; set; }
        public ReportPlayerEntity RightAttackDefenceData { get; set; }

        public string LeftTroopsText { get; set; }
        public string RightTroopsText { get; set; }
        public string LeftNoTroopsText { get; set; }
        public string RightNoTroopsText { get; set; }

        /// <summary>
        /// Three integers per side with no relation enforced here, so Min &lt;= Current &lt;= Max
        /// holds only if the filler keeps it.
        /// </summary>
        public int LeftTroopsMinValue { get; set; }
        public int RightTroopsMinValue { get; set; }
        public int LeftTroopsMaxValue { get; set; }
        public int RightTroopsMaxValue { get; set; }
        public int LeftTroopsCurrentValue { get; set; }
        public int RightTroopsCurrentValue { get; set; }
        public string LeftTroopsTextValue { get; set; }
        public string RightTroopsTextValue { get; set; }

        public bool LeftTroopsInfoEnable { get; set; }
        public bool RightTroopsInfoEnable { get; set; }
        public bool LeftTroopsEmptyEnable { get; set; }
        public bool RightTroopsEmptyEnable { get; set; }

        /// <summary>
        /// Lists start as null, because no member has an initializer, until the builder assigns
        /// them.
        /// </summary>
        public List<ReportUnitEntity> LeftSideUnits { get; set; }
        public List<ReportUnitEntity> RightSideUnits { get; set; }

        public bool LeftPlayersEnable { get; set; }
        public bool RightPlayersEnable { get; set; }
        public bool LeftPlayersInfoEnable { get; set; }
        public bool RightPlayersInfoEnable { get; set; }
        public bool LeftPlayersEmptyEnable { get; set; }
        public bool RightPlayersEmptyEnable { get; set; }
        public List<ReportPlayerEntity> LeftSidePlayers { get; set; }
        public List<ReportPlayerEntity> RightSidePlayers { get; set; }

        public bool LeftHeroEnable { get; set; }
        public bool RightHeroEnable { get; set; }
        public ReportHeroEntity LeftHeroData { get; set; }
        public ReportHeroEntity RightHeroData { get; set; }

        public bool LeftBonusesEnable { get; set; }
        public bool RightBonusesEnable { get; set; }
        public string LeftBonusesLabel { get; set; }
        public string RightBonusesLabel { get; set; }
        public string LeftNoBonusesText { get; set; }
        public string RightNoBonusesText { get; set; }
        public bool LeftBonusesInfoEnable { get; set; }
        public bool RightBonusesInfoEnable { get; set; }
        public bool LeftBonusesEmptyEnable { get; set; }
        public bool RightBonusesEmptyEnable { get; set; }

        /// <summary>
        /// Left and right bonus lists are independent; their empty flags are separate booleans, not
        /// derived from the list counts.
        /// </summary>
        public List<ReportBonusEntity> LeftBonuses { get; set; }
        public List<ReportBonusEntity> RightBonuses { get; set; }

        public string FullReportButtonText { get; set; }
        public bool FullReportButtonEnable { get; set; }

        public bool RepeatButtonEnable { get; set; }
        public string RepeatButtonText { get; set; }
        public bool RightArrowEnable { get; set; }
        public bool LeftArrowEnable { get; set; }
    }

    /// <summary>
    /// Holds only display-ready text, colour and sprites. Power and level arrive as preformatted
    /// strings, so no arithmetic on them happens in this type.
    /// </summary>
    public class ReportPlayerEntity
    {
        public int Id { get; set; }
        public string TitleText { get; set; }
        public string NameText { get; set; }
        public Color NameColor { get; set; }
        public string CoordinatesTitle { get; set; }
        public string CoordinatesValue { get; set; }

        public AsyncSprite Avatar { get; set; }
        public GerbEntity ClanGerb { get; set; }
        public string ClanNameTitle { get; set; }
        public string ClanNameValue { get; set; }

        public string PowerTitle { get; set; }
        public string PowerValue { get; set; }
        public string PowerLostTitle { get; set; }
        public string PowerLostValue { get; set; }

        public string LevelTitle { get; set; }
        public string LevelValue { get; set; }

        public string ButtonText { get; set; }
        public bool ButtonEnable { get; set; }
    }

    /// <summary>
    /// ShowCross and ShowCheck are independent flags; nothing here stops both being set at once.
    /// </summary>
    public class ReportRewardEntity
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite Background { get; set; }
        public bool ShowBackground { get; set; }
        public bool ShowCross { get; set; }
        public bool ShowCheck { get; set; }
    }

    /// <summary>
    /// Level and TrainPosition are plain integers with no range check in this type.
    /// </summary>
    public class ReportUnitEntity
    {
        public int Id { get; set; }
        public int Level { get; set; }
        public int TrainPosition { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public string Title { get; set; }
        public string FormattedMessage { get; set; }
    }

    /// <summary>
    /// The smallest entity here: an id with two display strings.
    /// </summary>
    public class ReportBonusEntity
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
