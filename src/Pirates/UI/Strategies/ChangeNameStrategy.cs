/*
 * Base for name-change strategies. The mediator injects each instance, so subclasses get both
 * server helpers and supply the current name, the request and the reply check.
 */
using Common.Data;
using Net;

namespace Pirates.UI.Strategies
{
	public abstract class ChangeNameStrategy
	{
		[Injection.Inject]
		protected ServerRequest _serverRequest;
		[Injection.Inject]
		protected ServerRequestManager _serverRequestManager;

		public abstract string CurrentName { get; }

		public abstract void ChangeName(ItemLevelCount item, string newName);

		public abstract bool OnNameChanged(global::Net.ChangeNameType type, string newName, out bool isError);
	}
}
