/*
 * Window data for the event details window, carrying the ObjectId of the competition to show.
 */
namespace Pirates.UI.Windows {
    using Managers;

    public sealed class DetailEventWindowData : WindowData {
        public readonly int CompetitionObjectId;

        public DetailEventWindowData(int competitionObjectId) {
            CompetitionObjectId = competitionObjectId;
        }
    }
}
