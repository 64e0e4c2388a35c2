/*
 * Plain data record that pairs an id, level and count with an order id, set either by the
 * constructor or directly on the fields.
 */
namespace Common.Data {
	public class IdLevelCountOrderId {
		public int id;

		public int level;

		public int count;

		public int orderId;

		public IdLevelCountOrderId() {
		}

		public IdLevelCountOrderId(int id, int level, int count, int orderId) {
			this.id = id;
			this.level = level;
			this.count = count;
			this.orderId = orderId;
		}
	}
}
