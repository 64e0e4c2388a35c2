/*
 * Ignores the received full march info. It sets the march entry for the user's server, taken from
 * the march manager, to the tutorial factory's full march from the enemy.
 */
using Injection;
using Map;
using Net;

namespace Pirates.Tutorial {
    public class TutorialMapMarchesFromEnemyFullInfoCommand : INetCommand, INetCommand<MapMarchesFullInfo> {
        [Inject]
	    private TutorialManager _tutorialManager;

	    [Inject]
	    private MapMarchManager _mapMarchManager;

	    [Inject]
	    private MapManager _mapManager;

	    public void Execute(MapMarchesFullInfo data) {
            _mapMarchManager.Get( _mapManager.UserServerId ).Set( _tutorialManager.Factory.CreateFullMarchFromEnemy() );
	    }
    }
}
