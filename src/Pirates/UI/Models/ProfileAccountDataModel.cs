/*
 * Groups the player, town, hero and clan models of the profile tab into one object whose parts
 * cannot be replaced after construction.
 */
namespace Pirates.UI.Models
{
	public class ProfileAccountDataModel
	{
		public readonly PlayerAccountDataModel Player;
		public readonly TownAccountDataModel Town;
		public readonly HeroAccountDataModel Hero;
		public readonly ClanAccountDataModel Clan;

		public ProfileAccountDataModel(PlayerAccountDataModel player, TownAccountDataModel town, HeroAccountDataModel hero, ClanAccountDataModel clan)
		{
			Player = player;
			Town = town;
			Hero = hero;
			Clan = clan;
		}
	}
}
