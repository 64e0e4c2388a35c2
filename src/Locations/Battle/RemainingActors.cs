/*
 * Builds the attacker's remaining units, spells and heroes from a fight context. Each entry is
 * tagged with its item type, and units and spells also get their landing or spell-use action type.
 * Heroes are exposed both as a hero list and as a plain item list. ItemsForLandingAvailable
 * reports whether any unit, spell or hero still has a positive Count, and once it finds none it
 * stays false.
 */
using System.Linq;
using Pirates.Records;

namespace Locations.Battle
{
    public class RemainingActors
    {
        private readonly FightItemsInfo _units;
        private readonly FightItemsInfo _spells;
        private readonly FightHeroesInfo _heroes;
        private readonly FightItemsInfo _heroesAsItems;
        private bool _itemsAvailable = true;

        public RemainingActors(TFightContext fightInfo)
        {
            _units = new FightItemsInfo(
                fightInfo.Attacker.units.Select(
                    s => new FightItemInfo(s, TUserActionType.uatUnitLanding)
                    {
                        ItemType = FightItemInfo.FightItemType.Unit
                    }));

            _spells = new FightItemsInfo(
                fightInfo.Attacker.spells.Select(
                    s =>
                        new FightItemInfo(s, TUserActionType.uatSpellUsing)
                        {
                            ItemType = FightItemInfo.FightItemType.Spell
                        }));

            _heroes = new FightHeroesInfo(
                fightInfo.Attacker.heroes.Select(
                    s => new FightHeroInfo(s)
                    {
                        ItemType = FightItemInfo.FightItemType.Hero
                    }));

            // Both lists hold the same hero objects, so a Count change shows in both, while adding
            // to or removing from one list leaves the other unchanged.
            _heroesAsItems = new FightItemsInfo(_heroes.ToArray());
        }

        public FightItemsInfo Units
        {
            get { return _units; }
        }

        public FightItemsInfo Spells
        {
            get { return _spells; }
        }

        public FightHeroesInfo Heroes
        {
            get { return _heroes; }
        }

        public FightItemsInfo HeroesAsItems
        {
            get { return _heroesAsItems; }
        }

        public bool ItemsForLandingAvailable
        {
            get
            {
                if (!_itemsAvailable)
                {
                    return false;
                }
                if (_units.Any(unit => unit.Count > 0) ||
                    _spells.Any(spell => spell.Count > 0) ||
                    _heroes.Any(hero => hero.Count > 0))
                {
                    return true;
                }
                // Nothing here resets this latch, so counts that rise later do not make the
                // property true again.
                _itemsAvailable = false;
                return false;
            }
        }
    }
}
