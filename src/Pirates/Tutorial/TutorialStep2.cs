/*
 * Tutorial step 2 queues four sub-actions in order: show the map, reveal the enemy, move the
 * camera to it, and wait for a tap on the island with the arrow pointing right.
 */
using Injection;
using JetBrains.Annotations;
using Map;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep2: TutorialAction
    {
        [Inject]
        [UsedImplicitly]
        private MapArchipelagoManager _archipelagoManager;

        public override bool Do()
        {
            AddAction(new ShowMapAction());
            AddAction(new ShowEnemyOnMapAction());
            AddAction(new MoveCameraToEnemyAction());
            AddAction(new DetectClickOnIslandAction(ArrowDirection.Right));
            
            return true;
        }
    }
}
