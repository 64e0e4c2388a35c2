/*
 * Holds the ids and level for a change of building type, together with its timing, and works out
 * whether the change can be finished for free.
 */
namespace Locations.Components
{
    public class ChangeBuildingTypeComponent: LocationBuildingComponent, IRemainingTime
	{
		private float _remainingTime;

		private int _objectId;
		private int _buildingId;
		private int _toBuildingId;
		private int _level;

		private float _finishFreeTime;
		private bool _canComplete;

		public void Initialize(int objectId, int buildingId, int toBuildingId, int level)
		{
			_objectId = objectId;
			_toBuildingId = toBuildingId;
			_level = level;
			_buildingId = buildingId;
		}

		public int ObjectId { get { return _objectId; } }
		public int BuildingId { get { return _buildingId; } }
		public int Level { get { return _level; } }
		public int ToBuildigId { get { return _toBuildingId; } }

        public bool ChangeTypePaused { get; set; }

		public float RemainingTime
		{
			get
			{
				return _remainingTime;
			}
			set
			{
				// CanComplete is only recomputed here, so SetFinishFreeTime must be called first.
				// Free time 300 with 120 remaining gives true, while with no free time set any
				// non-negative remaining time gives false.
				_canComplete = (_finishFreeTime > value);
				_remainingTime = value;
			}
		}

		public void SetFinishFreeTime(float time)
		{
			_finishFreeTime = time;
		}

		public float TotalTime { get; set; }

		public bool CanComplete { get { return _canComplete; } }

        public float FinishTime { get; set; }
    }
}
