/*
 * Jumps the tutorial to a fixed step index and returns true from Do.
 */
using Pirates.Managers;

namespace Pirates.Tutorial
{
	public sealed class TutorialNextStepAction : TutorialAction
	{
		private readonly int _step;

		public TutorialNextStepAction(int step)
		{
			_step = step;
		}

		public override bool Do()
		{
			TutorialManager.GoToStep(_step);
			return true;
		}

		public override string ToString()
		{
			// Includes the target step so logs show where the jump went.
			return string.Format("{0} {1}", GetType(), _step);
		}
	}
}
