/*
 * Holds the two troop proxies: troops on base and troops in reinforcement. The constructor creates
 * both, then Initialize runs the injector over every public field value so the proxies' [Inject]
 * fields get filled.
 */
namespace Pirates.Managers {
    using Injection;
    using Pirates.Managers.Data;
    using Pirates.Managers.Proxy;
    using UnityEngine;

    public sealed class TroopsManager : global::Managers.Manager {
		public readonly ITroopsProxy<TroopsData[]> TroopsOnBase;

		public readonly ITroopsProxy<ReinforcementMarchData[]> TroopsInReinforcement;

		[Inject]
		private IInjector _injector;

		public TroopsManager() {
			this.TroopsOnBase = new TroopsInPoolProxy();
			this.TroopsInReinforcement = new TroopsInReinforcementProxy();
		}

		protected override void Initialize() {
			base.Initialize();

			// GetFields() with no flags returns public fields only, so the two proxies are
			// injected and the private injector field is skipped.
			foreach( var field in this.GetType().GetFields() ) {
				this._injector.Inject( field.GetValue( this ) );
			}
		}
	}
}
