/*
 * Ranking category kinds, None at 0 to ClanStatistics at 4.
 */
namespace Pirates.Managers {
	public enum TopType {
		None,
		General,
        Сharacteristic,
        Competition,
        ClanStatistics,
    }
}
