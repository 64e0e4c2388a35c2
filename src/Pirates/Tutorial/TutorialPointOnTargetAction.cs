/*
 * Darkens the screen and points the tutorial arrow at a component given at construction.
 */
using Map;
using UnityEngine;

namespace Pirates.Tutorial
{
	public sealed class TutorialPointOnTargetAction : DarknessScreenAction
	{
		public readonly Component Component;

		public TutorialPointOnTargetAction(Component component)
		{
			Component = component;
		}

		public override bool Do()
		{
			// The base result is kept and returned after the pointer is set.
			var result = base.Do();
			TutorialManager.PointTarget = Component;
			return result;
		}
	}
}
