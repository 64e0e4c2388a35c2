/*
 * Installs the design-data record maps in one Install call: DesignData first, then maps for items,
 * units, spells, locations, buildings, cards, research, quests, rewards, map content, VIP, prices,
 * offers and guides, among others.
 */
using Context;
using Injection;
using Records;
using Pirates.Records;
using Records.Initialization;

namespace Pirates.Extensions
{
	public class PiratesRecordsExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			// C# evaluates these constructor arguments left to right, so a map's position in this
			// list is the order it is created. That is why AchievementRecordMap sits several
			// entries ahead of QuestsMap; moving entries can change which maps exist when another
			// is constructed.
			context.Install(
				new DesignData(),
				new ItemsMap(), 
				new UnitRecordMap(),
				new SpellRecordMap(), 
				new LocationRecordMap(),
				new BuildingRecordMap(),
				new CardsRecordMap(),
				new ResearchesRecordMap(), 
				new WindowsRecordMap(),
				new ExperienceRecordMap(),
                new AchievementRecordMap(),   //Must be created before QuestsMap
				new RewardRecordMap(),
				new FightsDataRecordMap(),
				new BuildingsCountPerCCLevelRecordMap(),
				new DesignationsRecordMap(),
				new UnitItemRecordMap(),
				new SoundsRecordMap(),
				new MissionRecordMap(),
				new PaidItemsRecordMap(),
				new OnlineCompanyRecordMap(),
				new RequirementRecordMap(),
				new BuffRecordMap(),
				new Records.VIP.VIPRecordMap(),
				new TimeForActionsRecordMap(),
				new QuestsMap(),
				new LotRecordMap(),
				new HeroSlotsRecordMap(),
				new HeroSetsRecordMap(),
				new MapDecorRecordMap(),
				new MapDepositRecordMap(),
				new MapNpcRecordMap(),
				new MapUserRecordMap(),
				new RegionRecordMap(),
				new FaqRecordMap(),
				new WatchTowerRecordMap(),
                new MapLocationSkinsRecordMap(),
				new AttackDefenseDependenceRecordMap(),
			    new ActionRewardsRecordMap(),
			    new PriceRecordMap(),
			    new Records.Initialization.OfferDetailRecordMap(),
			    new GuideRecordMap()
			);
						
		}
	}
}
