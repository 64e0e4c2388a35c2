/*
 * Window data naming an object, its level and type, an action, and a target window with that
 * window's own data and a count.
 */
using Pirates.Managers;
using Pirates.Types;


namespace Pirates.UI.WindowsData {
	public class ParallelProcessWindowData : WindowData {

		#region Properties

		public int ObjectId { get; set; }

		public int Id { get; set; }

		public int Level { get; set; }

		public GameObjectType ObjectType { get; set; }

		public GameActionType ActionType { get; set; }

		public WindowId WindowId { get; set; }

		public WindowData WindowData { get; set; }

        public int Count { get; set; }

		#endregion
	}
}
