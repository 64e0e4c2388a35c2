/*
 * Prices NPC attacks in hero energy. The requirement for attacking an NPC of a given level
 * supplies the per-shot energy, and the hero's cost buff adjusts the total. The hero's current
 * energy is then divided by that price to count the shots the hero can afford. Attacks are counted
 * only when the NPC record has the requested level.
 */
using System.Linq;
using Injection;
using Map.Data;
using Pirates;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;

namespace Map
{
	public class MapEnergyManager
	{
		[Inject]
		private HeroManager _heroManager;
		
		[Inject]
		private Records.MapNpcRecordMap _mapNpcRecordMap;
		
		[Inject]
		private RequirementRecordMap _requirementRecordMap;

		[Inject]
		private BuffManager _buffManager;

		public int ShotPrice(int npcLevel, int shotCount)
		{
			var requirement = this._requirementRecordMap.Get(GameObjectType.March, GameActionType.AttackNpc, 0, npcLevel, false);
			// Adds only the HeroEnergy items; every other requirement kind contributes 0.
			float singlePrice = requirement.items.Sum(r => r.type == RequirementType.HeroEnergy ? r.value : 0);

			BuffValue costValue = this._buffManager.GetBuffValue(GameObjectType.Hero, GameActionType.AttackNpc, BuffType.Cost, false);
			var result = costValue.CalculateToInt(singlePrice * shotCount);

			return result;
		}



		public int GetNpcAttackShotPrice(int npcId, int npcLevel, int count = 1)
		{
			return this.ShotPrice(npcLevel, count);
		}

		public int GetNpcAttackCount(int npcId, int npcLevel)
		{
			var level = this.GetLevel(npcId, npcLevel);
			if (level != null) {

				return (int)(_heroManager.Energy / ShotPrice(npcLevel, 1));
			}

			return 0;
		}

		public int GetNpcEnergyAvailable(int npcId, int npcLevel)
		{
			int singlePrice = ShotPrice(npcLevel, 1);

			var level = this.GetLevel(npcId, npcLevel);
			if (level != null) {
				// Rounds down to whole shots: energy 95 with a price of 10 gives 9 shots, so 90
				// energy is reported.
				int count = (int)(_heroManager.Energy / singlePrice);
				return count * singlePrice;
			}

			return 0;
		}

		Records.MapNpcLevelRecord GetLevel(int npcId, int npcLevel)
		{
			var npcRecord = this._mapNpcRecordMap.Get(npcId);
			if (npcRecord != null) {
				var levelRecord = npcRecord.GetLevel(npcLevel);
				return levelRecord;
			}

			return null;
		}
	}
}
