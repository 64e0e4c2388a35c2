/*
 * Passes base-layout messages to BaseConstructorManager unchanged. A copied-layout summary goes to
 * CopiedLayout, a saved-layout summary to SavedLayout, and the layout list summary to Parse.
 */
using Pirates.Managers;
using Records;
using Net.Summary;

namespace Net
{
	public class LayoutCopiedCommand : INetCommand<LayoutCopiedSummary>
	{
		[Injection.Inject]
		private BaseConstructorManager _baseConstructorManager;

		public void Execute(LayoutCopiedSummary summary)
		{
			_baseConstructorManager.CopiedLayout(summary);
		}
	}

	public class LayoutSavedCommand : INetCommand<LayoutSavedSummary>
	{
		[Injection.Inject]
		private BaseConstructorManager _baseConstructorManager;

		public void Execute(LayoutSavedSummary summary)
		{
			_baseConstructorManager.SavedLayout(summary);
		}
	}

	public class LayoutsLocationCommand : INetCommand<LayoutsSummary>
	{
		[Injection.Inject]
		private BaseConstructorManager _baseConstructorManager;

		public void Execute(LayoutsSummary summary)
		{
			_baseConstructorManager.Parse(summary);
		}
	}
}
