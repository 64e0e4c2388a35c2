/*
 * Base for tutorial steps that run DOTween tweens. It kills every tween tagged with this action
 * when the action is disposed.
 */
using DG.Tweening;

namespace Pirates.Tutorial
{
	public abstract class TutorialTweenAction : TutorialAction
	{
		protected TutorialTweenAction()
		{
		}

		public override void Dispose()
		{
			base.Dispose();

			DOTween.Kill(this);
		}

		protected void ProcessTween(Tween tween)
		{
			// Tagging is required for the Kill in Dispose to find the tween; untagged tweens keep
			// running.
			tween.SetId(this);
		}
	}
}
