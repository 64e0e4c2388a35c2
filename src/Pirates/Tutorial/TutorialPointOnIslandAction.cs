/*
 * Zooms the map out to 0.5 while navigating to either the player's or the enemy's coordinates,
 * both over the same duration. The action completes when the zoom tween ends.
 */
using DG.Tweening;
using Map;
using Pirates.Managers;

namespace Pirates.Tutorial
{
	public sealed class TutorialPointOnIslandAction : TutorialTweenAction
	{
		[Injection.Inject]
		private MapManager _mapManager;
		
		private readonly float _duration;
		private readonly bool _isPlayerLocation;
		
		public TutorialPointOnIslandAction(float duration, bool isPlayerLocation)
		{
			_duration = duration;
			_isPlayerLocation = isPlayerLocation;
		}

		/// <summary>
		/// Wraps MapZoom so DOTween can read and write it through the getter and setter lambdas.
		/// </summary>
		private float ZoomValue
		{
			get { return _mapManager.MapZoom; }
			set { _mapManager.MapZoom = value; }
		}

		public override bool Do()
		{
			Animate();

			// The flag chooses between the factory's user and enemy coordinates.
			Point point = _isPlayerLocation ? TutorialManager.Factory.UserCoords : TutorialManager.Factory.EnemyCoords;
			_mapManager.NavigateTo(point, _duration);
			return false;
		}

		private void Animate()
		{
			// The tween is tagged with this action, so Dispose in TutorialTweenAction kills it if
			// the step ends early.
			ProcessTween(DOTween.To(() => ZoomValue, x => ZoomValue = x, 0.5f, _duration).OnComplete(OnAnimationCompleted));
		}

		private void OnAnimationCompleted()
		{
			Complete(true);
		}
	}
}
