
/*
 * Holds the strings for one boost list entry: a title, an availability text, attack, defence, hero
 * experience, marches, shield, city skin, army food, and creation buffs. It also holds resource
 * production, both overall and per resource. All are settable properties with no logic of their
 * own.
 */
namespace Pirates.UI.BoostListWindow.Data
{
	public class BoostListEntities: OverrodeOperator
	{
		public BoostListEntities ()
		{

		}
		public string Title{ set; get; }
		public string Attack{ set; get; }
		public string ResProduction{ set; get; }
		public string Defence{ set; get; }
		public string HeroExp{ set; get; }
		public string Marches{ set; get; }

		public string ResProductionWood{ set; get; }
		public string ResProductionFood{ set; get; }
		public string ResProductionOre{ set; get; }
		public string ResProductionStone{ set; get; }
		public string ResProductionGold{ set; get; }

		public string  UserCitySkin{ set; get; }
		public string  ArmyFood{ set; get; }
		public string  UnitCreationBuff{ set; get; }
		public string  BldngCreationBuff{ set; get; }
		public string ResearchesCreationBuff{ set; get; }
		public string Shield{ set; get; }

		public string Available{ set; get; }
	}
}
