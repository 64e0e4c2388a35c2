/*
 * Strategy for the user name. Unlike the other two, it sends through ServerRequestManager and
 * keeps the name in ChangeNameManager, whose NAME_CHANGED event the mediator listens to.
 */
using Common.Data;
using Pirates.Managers;

namespace Pirates.UI.Strategies
{
	public sealed class ChangePlayerNameStrategy : ChangeNameStrategy
	{
		[Injection.Inject]
		private ChangeNameManager _changeNameManager;

		public override string CurrentName
		{
			get { return _changeNameManager.UserName; }
		}

		public override void ChangeName(ItemLevelCount item, string newName)
		{
			_serverRequestManager.changeName(newName, item);
		}
		public override bool OnNameChanged(global::Net.ChangeNameType type, string newName, out bool isError)
		{
			isError = string.IsNullOrEmpty(newName);
			if (type != global::Net.ChangeNameType.UserName || isError) return false;
			_changeNameManager.UserName = newName;
			return true;
		}
	}
}
