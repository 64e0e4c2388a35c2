/*
 * Exposes the pools for tutorial circles and hands to tutorial code.
 */
using Utilities;

namespace Pirates.UI.Tutorial
{
	public sealed class TutorialElementsView : TutorialView
	{
		public ComponentPoolFactory TutorialCirclesPool;
		public ComponentPoolFactory TutorialHandsPool;
	}
}
