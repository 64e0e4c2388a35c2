/*
 * Zooms the map to 0.9 over one second with an OutBack ease and completes when the tween ends. On
 * every tween update it recenters the map on the player's coordinates, so the player stays in view
 * while the zoom changes.
 */
using DG.Tweening;
using Map;

namespace Pirates.Tutorial
{
	public sealed class ZoomToUserAction : TutorialTweenAction
	{
		private const float kDuration = 1f;

		[Injection.Inject]
		private MapManager _mapManager;

		public ZoomToUserAction()
		{
		}

		private float ZoomValue
		{
			get { return _mapManager.MapZoom; }
			set { _mapManager.MapZoom = value; }
		}

		public override bool Do()
		{
			AnimateZoom();
			return false;
		}

		private void AnimateZoom()
		{
			// OutBack overshoots past 0.9 before settling on it.
			ProcessTween(DOTween.To(() => ZoomValue, x => ZoomValue = x, 0.9f, kDuration).SetEase(Ease.OutBack).OnUpdate(OnZoomUpdate).OnComplete(OnZoomAnimationCompleted));
		}

		private void OnZoomUpdate()
		{
			// Runs on every update, so the map follows the user's position throughout the zoom.
			_mapManager.NavigateTo(_mapManager.UserCoords, false);
		}

		private void OnZoomAnimationCompleted()
		{
			Complete(true);
		}
	}
}
