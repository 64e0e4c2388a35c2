/*
 * Stores the current shield time and sets it to zero. It then queues a sub-action that opens an
 * attack march aimed at the tutorial enemy, and finishes at once. Dispose writes the saved shield
 * time back.
 */
using DG.Tweening;
using Injection;
using JetBrains.Annotations;
using Managers;
using Map;
using Pirates.Managers;
using Pirates.UI.Mediators;

namespace Pirates.Tutorial
{
    public sealed class TutorialSendMarchAction:TutorialAction
    {
        [Inject]
        [UsedImplicitly]
        private ShieldManager _shieldManager;

        [Inject]
        [UsedImplicitly]
        private MapWorldManager _worldManager;

        private float _shieldTime;

        public override void Dispose()
        {
            base.Dispose();

            // A saved shield time of zero or less is not written back.
            if(_shieldTime > 0f)
            {
                _shieldManager.ShieldTime = _shieldTime;
            }
        }

        public override bool Do()
        {
            _shieldTime = _shieldManager.ShieldTime;
            _shieldManager.ShieldTime = 0f;
            AddAction(new ActionMapOpenMarch(MarchCreateType.Attack, TutorialManager.Factory.EnemyCoords, _worldManager.ServerId, MapFightMode.User));
            return true;
        }
    }
}
