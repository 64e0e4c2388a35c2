/*
 * List of active spells; IsActiveDamageSpells is true when at least one of them is a tornado, and
 * no other action type counts.
 */
using Locations.Battle;
using Pirates.Records;

namespace Locations.Battle
{
	public class TFightSpells: TFightActorsList<TFightSpellBase>
	{
		public TFightSpells()
		{
		}
		
		public bool IsActiveDamageSpells
		{
			get
			{
				bool result = false;
				foreach (TFightSpellBase spell in this)
				{
					if (spell.ActionType == TSpellActionType.satTornado)
					{
						result = true;
						break;
					}
				}
				return result;
			}
		}
	}
}
