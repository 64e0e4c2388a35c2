using Injection;
using JetBrains.Annotations;
using Map;
using Pirates.Managers;
using Pirates.UI;
using UnityEngine;

namespace Pirates.Tutorial
{
    /// <summary>
    /// Opens the base info window for the tutorial's enemy coordinates on the current server, then
    /// completes at once.
    /// </summary>
    public sealed class TutorialOpenPlayerBaseInfoAction: TutorialAction
    {
        [Inject]
        [UsedImplicitly]
        private MapWorldManager _worldManager;

        public override bool Do()
        {
            WindowsManager.Open(WindowId.MAP_PLAYER_BASE_INFO, new MapPlayerBaseWindowData(TutorialManager.Factory.EnemyCoords, _worldManager.ServerId));
            return true;
        }
    }
}
