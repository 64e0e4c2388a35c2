/*
 * Ignores the received full march info. The factory's full march built with true only decides
 * whether to store anything; the stored value is a second factory call built with false.
 */
using Injection;
using Map;
using Net;

namespace Pirates.Tutorial {

    public class TutorialMapMarchesReturnFromEnemyFullInfoCommand : INetCommand, INetCommand<MapMarchesFullInfo> {
        [Inject]
	    private TutorialManager _tutorialManager;

	    [Inject]
	    private MapMarchManager _mapMarchManager;

	    [Inject]
	    private MapManager _mapManager;

	    public void Execute(MapMarchesFullInfo data) {
	        var marchFullInfo = _tutorialManager.Factory.CreateFullMarchOnEnemy(true);
	        if (marchFullInfo != null) {
	            _mapMarchManager.Get(_mapManager.UserServerId).Set(_tutorialManager.Factory.CreateFullMarchOnEnemy(false));
	        }
	    }
    }

}
