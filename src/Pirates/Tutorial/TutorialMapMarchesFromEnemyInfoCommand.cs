/*
 * Ignores the received march info and replaces the active marches with the tutorial factory's
 * march from the enemy.
 */
using Injection;
using Map;
using Net;

namespace Pirates.Tutorial {
    public class TutorialMapMarchesFromEnemyInfoCommand : INetCommand, INetCommand<MapMarchesInfo> {
        [Inject]
	    private TutorialManager _tutorialManager;

	    [Inject]
	    private MapActiveMarchesManager _marchManager;

	    [Inject]
	    private MapManager _mapManager;

	    public void Execute(MapMarchesInfo data) {
            _marchManager.Set(_tutorialManager.Factory.CreateMarchFromEnemy());
	    }
    }
}
