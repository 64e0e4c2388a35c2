/*
 * Copies id, name and icon from a ShortClanInfo. A null info leaves them at 0, null and null.
 */
using JetBrains.Annotations;
using Pirates.Managers;
using Pirates.Net.Summary;

namespace Locations.Logics
{
	public class ClanBattleMember
	{
		public ClanBattleMember([CanBeNull] ShortClanInfo info)
		{
			if (info != null)
			{
				Id = info.id;
				Name = info.name;
				Icon = info.icon;
			}
		}

		public int Id { get; private set; }

		public string Name { get; private set; }

		public string Icon { get; private set; }
	}
}
