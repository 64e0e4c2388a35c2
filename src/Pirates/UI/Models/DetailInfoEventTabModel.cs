/*
 * Observable models for the info tab, the ratings tab and one row of a league top list. The info
 * model copies icon, image, description, started flag and formatted rating from a
 * CompetitionItemModel when built; the rest is set later through internal setters. The ratings
 * model starts with an empty Key, so no top-list response matches it until a league is requested.
 */
using Records.Initialization;

namespace Pirates.UI.Models
{
    public sealed class DetailInfoEventTabModel : Core.Observable
    {
        /// <summary>
        /// Readonly lists filled after construction; the view creates one pooled row for each
        /// entry.
        /// </summary>
        public readonly System.Collections.Generic.List<TaskInfoEventItemModel> Tasks;
        public readonly System.Collections.Generic.List<RewardContainerInfoEventItemModel> Rewards;

        public DetailInfoEventTabModel(CompetitionItemModel model)
        {
            IsClan = model.Info.Type == CompetitionType.Clan;
            Tasks = new System.Collections.Generic.List<TaskInfoEventItemModel>();
            Rewards = new System.Collections.Generic.List<RewardContainerInfoEventItemModel>();
            Icon = model.Icon;
            Image = model.Image;
            Description = model.Description;
            // Achievements are hidden while the competition is still waiting to start.
            ShowAchivements = model.Status != CompetitionStatus.Waiting;
            PointsValue = global::Utilities.TextsUtilites.GetNumberText(model.Info.Rating);
        }

        public string Description { get; private set; }
        public bool IsClan { get; private set; }
        public bool ShowAchivements { get; private set; }
        /// <summary>
        /// True for every clan competition; it controls the clan warning container.
        /// </summary>
        public bool IsNeedClanWarning { get; internal set; }
        
        /// <summary>
        /// Empty when no warning applies; the view hides the warning and the clan button in that
        /// case.
        /// </summary>
        public string Warning { get; internal set; }
        public string LeagueName { get; internal set; }
        public UnityEngine.AsyncSprite LeagueIcon { get; internal set; }
        public string PointsName { get; internal set; }
        public string PointsValue { get; internal set; }
        /// <summary>
        /// Slider value from the segmented fill; worked example in CreateInfoModel.
        /// </summary>
        public float PointsProgress { get; internal set; }
        public int[] Achivements { get; internal set; }
        public string AchivementTitle { get; internal set; }
        public string AchivementDescription { get; internal set; }
        
        /// <summary>
        /// Zero-based league of the player, one less than the league data index.
        /// </summary>
        public int LeagueIndex { get; internal set; }
        public UnityEngine.AsyncSprite Icon { get; private set; }
        public UnityEngine.AsyncSprite Image { get; private set; }
    }
    
    public sealed class DetailRatingsEventTabModel : Core.Observable
    {
        public readonly System.Collections.Generic.List<LeagueRatingItemModel> Ratings;

        public DetailRatingsEventTabModel()
        {
            Key = string.Empty;
            Ratings = new System.Collections.Generic.List<LeagueRatingItemModel>();
        }
        
        public string LeagueName { get; internal set; }
        public string PointsName { get; internal set; }
        public string RatingNumberName { get; internal set; }
        public bool HasStarted {get; internal set; }
        /// <summary>
        /// Zero-based league currently shown; -1 before the first league is selected.
        /// </summary>
        public int LeagueIndex { get; internal set; }
        /// <summary>
        /// Identifies the requested top list; a response is applied only when its key equals this
        /// value.
        /// </summary>
        public string Key { get; internal set; }
        public string WarningText { get; internal set; }
    }
    
    public sealed class LeagueRatingItemModel : Core.Observable
    {
        public int Id { get; internal set; }
        public int Position { get; internal set; }
        public int Rating { get; internal set; }
        public string Name { get; internal set; }
        public string Archipelago { get; internal set; }
        public UnityEngine.AsyncSprite Avatar { get; internal set; }
        public Pirates.UI.Windows.GerbEntity Gerb { get; internal set; }
        public int Gems { get; internal set; }
        
        public bool IsClan { get; internal set; }
        public UnityEngine.AsyncSprite Flag { get; internal set; }

        public UnityEngine.AsyncSprite Medal { get; internal set; }
        public bool IsSelected { get; internal set; }
        public bool IsOpened { get; internal set; }
    }
}
