/*
 * Ignores the received full march info. It stores the factory's full march on the enemy, built
 * with true, in the march entry for the user's server.
 */
using Injection;
using Map;
using Net;

namespace Pirates.Tutorial {
    public class TutorialMapMarchesOnEnemyFullInfoCommand : INetCommand, INetCommand<MapMarchesFullInfo> {
        [Inject]
	    private TutorialManager _tutorialManager;

	    [Inject]
	    private MapMarchManager _mapMarchManager;

	    [Inject]
	    private MapManager _mapManager;

	    public void Execute(MapMarchesFullInfo data) {
	        var marchFullInfo = _tutorialManager.Factory.CreateFullMarchOnEnemy(true);
	        // A null factory result leaves the stored marches unchanged.
	        if (marchFullInfo != null) {
	            _mapMarchManager.Get(_mapManager.UserServerId).Set(marchFullInfo);
	        }
	    }
    }
}
