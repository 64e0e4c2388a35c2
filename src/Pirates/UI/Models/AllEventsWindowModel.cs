/*
 * Holds the window's item models: one list of events and three competition lists split by status.
 * The fields are readonly, so the mediator clears and refills these lists instead of replacing
 * them.
 */
namespace Pirates.UI.Models {
    using System.Collections.Generic;
    using Core;

    public sealed class AllEventsWindowModel : Observable {
        public readonly List<EventItemModel> Events = new List<EventItemModel>();
        public readonly List<CompetitionItemModel> ActiveCompetitions = new List<CompetitionItemModel>();
        public readonly List<CompetitionItemModel> WaitingCompetitions = new List<CompetitionItemModel>();
        public readonly List<CompetitionItemModel> CompletedCompetitions = new List<CompetitionItemModel>();
    }
}
