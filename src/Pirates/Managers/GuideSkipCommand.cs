using System;
using Injection;
using UnityEngine;

namespace Pirates.Managers
{
    /// <summary>
    /// Watches a guide step's target each tick and tells the step once the player has left the
    /// guide's way; by default that is when the target is gone or hidden.
    /// </summary>
    public abstract class GuideSkipCommand : IDisposable
    {
        [Inject]
        private global::Managers.ITimer _timer;

        private Action _onSkip;

        protected Component Target { get; private set; }

        public void Start(Component target, Action onSkip)
        {
            Target = target;
            _onSkip = onSkip;
            _timer.TICK += OnTick;
        }

        public void Dispose()
        {
            _timer.TICK -= OnTick;
        }

        protected virtual bool IsSkipped()
        {
            return Target == null || !Target.gameObject.activeInHierarchy;
        }

        private void OnTick()
        {
            if (IsSkipped())
            {
                Dispose();
                _onSkip();
            }
        }
    }
}
