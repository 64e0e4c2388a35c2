/*
 * Tweens the map zoom to 0.3 and the tutorial blocker alpha to 0, both over one second, and keeps
 * the map centred on the player's coordinates during the zoom. The action completes when the alpha
 * tween finishes.
 */
using DG.Tweening;
using Injection;
using JetBrains.Annotations;
using Map;

namespace Pirates.Tutorial
{
    public sealed class ShowEnemyOnMapAction: TutorialTweenAction
    {
        private const float kDuration = 1f;

        [Inject]
        [UsedImplicitly]
        private MapManager _mapManager;

        private float Value
        {
            get { return TutorialManager.BlockerAlpha; }
            set { TutorialManager.BlockerAlpha = value; }
        }

        private float ZoomValue
        {
            get { return _mapManager.MapZoom; }
            set { _mapManager.MapZoom = value; }
        }

        public override bool Do()
        {
            Animate();
            // Returns false; completion comes from the alpha tween's OnComplete callback.
            return false;
        }

        private void Animate()
        {
            const float targetZoom = 0.3f;

            var zoomAnimation = DOTween.To(() => ZoomValue, x => ZoomValue = x, targetZoom, kDuration);
            zoomAnimation.OnUpdate(OnZoomUpdate);
            ProcessTween(zoomAnimation);

            var animation = DOTween.To(() => Value, x => Value = x, 0f, kDuration);
            animation.OnComplete(OnAnimationCompleted);
            ProcessTween(animation);
        }
        
        private void OnZoomUpdate()
        {
            // Runs on every zoom step so that the view stays on the user's coordinates while the
            // zoom changes.
            _mapManager.NavigateTo(_mapManager.UserCoords, false);
        }

        private void OnAnimationCompleted()
        {
            Complete(true);
        }
    }
}
