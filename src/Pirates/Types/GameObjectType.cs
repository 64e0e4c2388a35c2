/*
 * Game object kinds with explicit values: 0 to 17 run without gaps, then UserAction,
 * WindowManager, ItemManager and ClientAction jump to 101 through 104.
 */
namespace Pirates.Types
{
	public enum GameObjectType
	{
		Undefined 			= 0,
		Building 			= 1,
		Unit 				= 2,
		Spell 				= 3,
		Card 				= 4,
		Item 				= 5,
		Hero 				= 6,
		HeroItem 			= 7,
		HeroItemsSet 		= 8,
		Builder 			= 9,
		Resource 			= 10,
        Researcher 			= 11,
        Clan 				= 12,
        Premium				= 13,
		TimeQuest 			= 14,
		Lot 				= 15,
		March				= 16,
		HeroEnergy			= 17,
		UserAction			= 101,
		WindowManager		= 102,
		ItemManager			= 103,
		ClientAction		= 104
	}
}
