/*
 * Owns one instance of each statistics request. It runs dependency injection on each one during
 * initialization, so their [Inject] fields are filled before any Data read. Resource detail
 * requests are created fresh on each call instead of being cached.
 */
using Injection;

namespace Pirates.Managers
{
    public sealed class StatisticsManager : global::Managers.Manager
    {
        [Inject] private IInject _inject;

        public EconomicStatisticRequest Economic { get; private set; }

        public EconomicGeneralInfoStatisticRequest EconomicGeneralInfo { get; private set; }

        public EconomicCaravanStatisticRequest EconomicCaravan { get; private set; }

        public MilitaryStatisticRequest Military { get; private set; }

        public MilitaryGeneralInfoRequest MilitaryGeneralInfo { get; private set; }

        public MilitaryTroopsRequest MilitaryTroops { get; private set; }

        public HeroStatisticRequest Hero { get; private set; }

        public PowerStatisticRequest Power { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();

            // The requests are constructed without dependencies, and their fields stay null until
            // Inject runs below. Data must not be read between construction and injection.
            Economic = new EconomicStatisticRequest();
            EconomicGeneralInfo = new EconomicGeneralInfoStatisticRequest();
            EconomicCaravan = new EconomicCaravanStatisticRequest();
            Military = new MilitaryStatisticRequest();
            MilitaryGeneralInfo = new MilitaryGeneralInfoRequest();
            MilitaryTroops = new MilitaryTroopsRequest();
            Hero = new HeroStatisticRequest();
            Power = new PowerStatisticRequest();

            _inject.Inject(Economic);
            _inject.Inject(EconomicGeneralInfo);
            _inject.Inject(EconomicCaravan);
            _inject.Inject(Military);
            _inject.Inject(MilitaryGeneralInfo);
            _inject.Inject(MilitaryTroops);
            _inject.Inject(Hero);
            _inject.Inject(Power);
        }

        /// <summary>
        /// Each call returns a new injected request, so each caller has its own cache. resourceId
        /// must hold a boxed int, or the unboxing cast throws.
        /// </summary>
        public EconomicResourceStatisticRequest GetEconomicResourceDetails(object resourceId)
        {
            EconomicResourceStatisticRequest request = new EconomicResourceStatisticRequest((int) resourceId);

            _inject.Inject(request);

            return request;
        }
    }
}
