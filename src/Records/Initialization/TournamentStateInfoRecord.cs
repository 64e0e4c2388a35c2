/*
 * Two records: per-building trap limits on ordinary and radiant map cells, overall and per user,
 * and a tournament state with language, page and url.
 */
namespace Records.Initialization {
    public class MapLocationTrapLimitRecord {
        public int buildingId;
        public int maxQuantityOnCasualCell;
        public int maxQuantityOnRadiantCell;
        public int maxQuantityOnCasualCellForUser;
        public int maxQuantityOnRadiantCellForUser;
    }

    public class TournamentStateInfoRecord {
        public string language;
        public int state;
        public int page;
        public string url;
    }
}
