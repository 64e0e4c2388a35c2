/*
 * Wraps a fight item record together with mutable counters for one fight. Count and Remaining both
 * start at the record's count and change apart from each other. Total keeps the record's original
 * count. Dead is their difference. The record is also kept as a FightHeroRecord when it is one,
 * and the Hero* getters read through that reference.
 */
using Pirates.Records;
using Pirates.Types;

namespace Locations.Battle
{
    public class FightItemInfo
    {
        public FightItemInfo()
        {
        }

        /// <summary>
        /// Unless a subclass supplies another value, defaultAction is uatNone, so ActionType then
        /// stays uatNone.
        /// </summary>
        public FightItemInfo(FightItemRecord info, TUserActionType defaultAction = TUserActionType.uatNone)
        {
            _info = info;
            _count = info.count;
            _reamining = _count;
            _defaultAction = defaultAction;

            // The as cast leaves _heroInfo null for records that are not heroes. IsHero reports
            // exactly this.
            _heroInfo = info as FightHeroRecord;
        }

        public int OrderId
        {
            get { return _info.position; }
        }

        public int ObjectId
        {
            get { return _info.objectId; }
        }

        public int Id
        {
            get { return _info.id; }
        }

        public int Level
        {
            get { return _info.level; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public int OwnerId
        {
            get { return _info.ownerId; }
        }

        public int MarchId
        {
            get { return _info.marchId; }
        }

        public TItemBelongsToType BelongsTo
        {
            get { return _info.belongsTo; }
        }

        public int Remaining
        {
            get { return _reamining; }
            set { _reamining = value; }
        }

        /// <summary>
        /// For example, Count 10 and Remaining 7 give Dead 3.
        /// </summary>
        public int Dead
        {
            get { return _count - _reamining; }
        }

        /// <summary>
        /// Reads the record, so changes to Count do not affect it.
        /// </summary>
        public int Total
        {
            get
            {
                return _info.count;
            }
        }

        /// <summary>
        /// Returns the default action only while Count &gt; 0.
        /// </summary>
        public virtual TUserActionType ActionType
        {
            get { return _count > 0 ? _defaultAction : TUserActionType.uatNone; }
        }

        public bool IsHero
        {
            get { return _heroInfo != null; }
        }

        /// <summary>
        /// HeroName, HeroExp and HeroHp read _heroInfo directly and have meaning only when IsHero
        /// is true.
        /// </summary>
        public string HeroName
        {
            get { return _heroInfo.name; }
        }

        public int HeroExp
        {
            get { return _heroInfo.exp; }
        }

        public int HeroHp
        {
            get { return _heroInfo.hp; }
        }

        public enum FightItemType
        {
            Unit,
            Hero,
            Spell,
        }

        /// <summary>
        /// Neither constructor sets this, so it stays Unit until someone assigns it.
        /// </summary>
        public FightItemType ItemType { get; set; }

        private TUserActionType _defaultAction;

        private readonly FightItemRecord _info;

        private int _count;

        private int _reamining;

        protected readonly FightHeroRecord _heroInfo;
    }
}
