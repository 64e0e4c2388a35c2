/*
 * Item info for a hero, with landing as its default action and loot once no count is left. The
 * name, experience and starting hp are copied at construction. The current hp reads and writes the
 * hero record itself.
 */
using Pirates.Records;
using Pirates.Types;

namespace Locations.Battle
{
    public class FightHeroInfo : FightItemInfo
    {
        public FightHeroInfo()
        {
        }

        public FightHeroInfo(FightHeroRecord info) : base(info, TUserActionType.uatHeroLanding)
        {
            Exp = info.exp;
            InitialHp = info.hp;
            Name = info.name;
            // -1 marks that no target has been chosen yet.
            Target = -1;
        }

        public string Name { get; private set; }

        public int InitialHp { get; private set; }

        public int Hp
        {
            get { return _heroInfo.hp; }
            // Writes straight into the shared hero record held by the base class.
            set { _heroInfo.hp = value; }
        }

        public int Exp { get; private set; }

        public int Target { get; set; }

        /// <summary>
        /// Gives uatHeroLoot when Count is 0 and Hp is above 0. Otherwise the base rule applies:
        /// uatHeroLanding while Count &gt; 0, else uatNone.
        /// </summary>
        public override TUserActionType ActionType
        {
            get { return Count == 0 && Hp > 0 ? TUserActionType.uatHeroLoot : base.ActionType; }
        }
    }
}
