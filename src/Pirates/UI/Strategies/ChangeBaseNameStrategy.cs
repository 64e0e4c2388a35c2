/*
 * Strategy for the base name: it reads the name from MapUserManager, sends changeBaseName, and
 * stores the name only on a BaseName reply with a non-empty name.
 */
using Common.Data;
using Map;
using Net;

namespace Pirates.UI.Strategies
{
	public sealed class ChangeBaseNameStrategy : ChangeNameStrategy
	{
		[Injection.Inject]
		private MapUserManager _mapUserManager;

		public override string CurrentName
		{
			get { return _mapUserManager.BaseName; }
		}

		public override void ChangeName(ItemLevelCount item, string newName)
		{
			_serverRequest.changeBaseName(newName, item);
		}

		public override bool OnNameChanged(global::Net.ChangeNameType type, string newName, out bool isError)
		{
			// isError depends only on the name, so it is set even for a reply of another type.
			isError = string.IsNullOrEmpty(newName);
			if (type != ChangeNameType.BaseName || isError) return false;
			_mapUserManager.BaseName = newName;
			return true;
		}
	}
}
