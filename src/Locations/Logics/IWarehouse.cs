/*
 * Per-resource store with a settable capacity, a total and a percent.
 */
namespace Locations.Logics {
	public interface IWarehouse {
		int ResourceId {
			get;
		}

		float Capacity {
			get;
			set;
		}

		int Total{ get; }
		
		float Percent {
			get;
		}
    }
}
