/*
 * Rewrites an incoming map region before it reaches the grid. Any user at the tutorial enemy's
 * coordinates is dropped and the factory's enemy user is appended. The region's users array is
 * replaced in place. The region is forwarded only if a grid exists for its server id.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Map;
using Net;

namespace Pirates.Tutorial
{
    public class TutorialMapRegionWithEnemyCommand : INetCommand, INetCommand<MapRegion>
    {
        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private MapUserManager _userManager;

        [Inject]
        private TutorialManager _tutorialManager;
        
        public void Execute(MapRegion data)
        {
            var coords = _tutorialManager.Factory.EnemyCoords;
            
            // Keeps a user unless both coordinates match the enemy's. For example, with the enemy
            // at (3,4), a user at (3,5) stays and one at (3,4) is removed.
            var users = new List<MapUser>(data.users.Where(temp => temp.coords.x != coords.x || temp.coords.y != coords.y));
            users.Add(_tutorialManager.Factory.CreateEnemyUser());
            
            data.users = users.ToArray();
            
            var grid = _gridManager.Get(data.serverId);
            if (grid != null)
                grid.UpdateRegion(data);
        }
    }
}
