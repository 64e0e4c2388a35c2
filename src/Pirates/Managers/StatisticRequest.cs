/*
 * Base class for lazily built, observable statistics. The first read of Data, or a read after
 * ResetData, calls CreateData. Setting Data stores the value and signals a change. AsBonusType
 * maps a buff's source object to the bonus category used in the statistics.
 */
using Core;
using Injection;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public interface IStatisticRequest
    {
        void ResetData();
    }

    public interface IStatisticRequest<out T> : Core.IObservable, IStatisticRequest
    {
        T Data { get; }
    }

    public abstract class StatisticRequest<T> : Observable, IStatisticRequest, IStatisticRequest<T>
    {
        [Inject] private ResearchesRecordMap _researchesRecordMap;

        private T _data;

        /// <summary>
        /// When this is set, subclasses return its data instead of live data.
        /// </summary>
        protected OfflineManager _offlineManager;

        protected abstract T CreateData();

        public T Data
        {
            get
            {
                // A null result from CreateData leaves _data null, so each later read calls
                // CreateData again until a value is set.
                if (_data == null)
                    _data = CreateData();
                return _data;
            }
            set { _data = value; SetChanged(); }
        }

        public void ResetData()
        {
            // Clears the cache so the next Data read rebuilds it; no change is signalled here.
            _data = default(T);
        }

        protected BonusType AsBonusType(BuffRecord buff)
        {
            // Card buffs are split between skills and ordinary researches by checking gameObjectId
            // in the researches map.
            if (buff.gameObject == GameObjectType.Card)
                return _researchesRecordMap.IsSkill(buff.gameObjectId) ? BonusType.Skill : BonusType.Researches;

            switch (buff.gameObject)
            {
                case GameObjectType.Building:
                    return BonusType.Building;

                case GameObjectType.Item:
                    return BonusType.Item;

                case GameObjectType.Premium:
                    return BonusType.Vip;

                case GameObjectType.HeroItem:
                case GameObjectType.HeroItemsSet:
                    return BonusType.Artifact;
            }

            // Any other source, including object types not listed above, falls back to Bns.
            return BonusType.Bns;
        }
    }
}
