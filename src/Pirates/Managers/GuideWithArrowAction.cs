using System;
using Pirates.Tutorial;
using UnityEngine;

namespace Pirates.Managers
{
    /// <summary>
    /// A guide step that points the tutorial arrow at its target and succeeds when the player uses
    /// it. Its skip command, if it has one, watches the target from the moment the arrow shows
    /// it and ends the step as failed when the player leaves the guide's way.
    /// </summary>
    public abstract class GuideWithArrowAction : GuideAction
    {
        protected readonly int _rotation;

        private readonly Type _skipCommand;
        private GuideSkipCommand _skip;

        protected GuideWithArrowAction(ArrowDirection rotation, Type skipCommand)
        {
            _rotation = (int)rotation;
            _skipCommand = skipCommand;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_skip != null)
            {
                _skip.Dispose();
                _skip = null;
            }
            HideArrow();
        }

        protected virtual void ShowArrow(Component component)
        {
            _guideManager.ArrowRotation = _rotation;
            _guideManager.EnableAutoRotation = true;
            _guideManager.PointTarget = component;
            AddSkipListeners(component);
        }

        protected void HideArrow()
        {
            _guideManager.PointTarget = null;
        }

        protected virtual void SuccessComplete()
        {
            HideArrow();
            Complete(true);
        }

        /// <summary>
        /// Starts the skip command on the target; only the first call counts.
        /// </summary>
        protected void AddSkipListeners(Component target)
        {
            if (_skipCommand == null || _skip != null)
            {
                return;
            }

            _skip = (GuideSkipCommand)Activator.CreateInstance(_skipCommand);
            _inject.Inject(_skip);
            _skip.Start(target, OnSkip);
        }

        private void OnSkip()
        {
            HideArrow();
            Complete(false);
        }
    }
}
