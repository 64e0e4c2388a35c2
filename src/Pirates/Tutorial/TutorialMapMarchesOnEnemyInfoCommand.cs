/*
 * Ignores the received march info and replaces the active marches with the factory's march on the
 * enemy, built with true.
 */
using Injection;
using Map;
using Net;

namespace Pirates.Tutorial {
    public class TutorialMapMarchesOnEnemyInfoCommand : INetCommand, INetCommand<MapMarchesInfo> {
        [Inject]
	    private TutorialManager _tutorialManager;

	    [Inject]
	    private MapActiveMarchesManager _marchManager;

	    [Inject]
	    private MapManager _mapManager;

	    public void Execute(MapMarchesInfo data) {
            _marchManager.Set(_tutorialManager.Factory.CreateMarchOnEnemy(true));
	    }
    }
}
