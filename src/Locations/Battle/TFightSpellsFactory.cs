/*
 * Creates the spell actor that matches a spell's action type and registers it with the fight. The
 * action record is found through the spell id, level and action id, and its type picks the class.
 * Only the tornado receives the random source. For an action type not listed here, it returns null
 * without injecting or registering anything.
 */
using System;
using Injection;
using Locations.Battle;
using Pirates.Records;

namespace Locations.Battle
{
	public class TFightSpellsFactory
	{
		[Inject]
		private FightContext _fightContext;
		
		[Inject]
		private SpellRecordMap _spellRecordMap;
		
		[Inject]
		private Records.Initialization.FightsDataRecordMap _fightsDataRecordMap; 
		
		public TFightSpellsFactory()
		{
		}

		public TFightSpellBase Instantiate(FightActionRecord AFightSpellInfo, TFightActors AFightActors, TFightContext fightInfo, Locations.PathSearchers.Random random) {
			TFightSpellBase result = null;
			
			Pirates.Records.SpellRecord spell = _spellRecordMap.GetById(AFightSpellInfo.id);
			Pirates.Records.SpellLevelRecord spellLevel = spell.GetLevel(AFightSpellInfo.level);
			Records.Initialization.SpellActionRecord action = _fightsDataRecordMap.GetActionById(spellLevel.spellActionId);
            
			switch ((TSpellActionType)action.actionType) {
				case TSpellActionType.satTornado:
					result = new TFightSpellTornado(AFightActors, AFightSpellInfo, fightInfo, random);
					break;
				case TSpellActionType.satHealingSpell:
					result = new TFightSpellHeal(AFightActors, AFightSpellInfo, fightInfo);
					break;
				case TSpellActionType.satRageSpell:
					result = new TFightSpellRage(AFightActors, AFightSpellInfo, fightInfo);
					break;
				case TSpellActionType.satAttackFreeze:
					result = new TFightSpellFreeze(AFightActors, AFightSpellInfo, fightInfo);
					break;
			}
			if (result != null) {
				// Injection must come first because InitializeView uses the injected mediator
				// factory.
				_fightContext.Inject(result);
				result.InitializeView(_fightContext.ActorsObjectId.GetNextLocationId());
				_fightContext.ActorsObjectId.AddAtNextLocationId(result);
			}
			return result;
		}
    }
}
