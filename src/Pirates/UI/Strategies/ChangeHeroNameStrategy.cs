/*
 * Strategy for the hero name: it reads HeroManager.Name, sends heroChangeName with the item first,
 * and stores the name on a HeroName reply with a non-empty name.
 */
using Common.Data;
using Pirates.Managers;
using Net;

namespace Pirates.UI.Strategies
{
	public sealed class ChangeHeroNameStrategy : ChangeNameStrategy
	{
		[Injection.Inject]
		private HeroManager _heroManager;

		public override string CurrentName
		{
			get { return _heroManager.Name; }
		}

		public override void ChangeName(ItemLevelCount item, string newName)
		{
			_serverRequest.heroChangeName(item, newName, true);
		}

		public override bool OnNameChanged(global::Net.ChangeNameType type, string newName, out bool isError)
		{
			isError = string.IsNullOrEmpty(newName);
			if (type != ChangeNameType.HeroName || isError) return false;
			_heroManager.Name = newName;
			return true;
		}
	}
}
