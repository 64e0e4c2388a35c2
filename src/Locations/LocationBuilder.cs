/*
 * Drives a builder unit that moves around a building under construction. StartBuild subscribes to
 * the mover's end-of-path event. Each arrival turns the unit toward the building centre, plays its
 * attack animation, and sends it along a new path to a random point on one of the building's four
 * sides. StopBuild and Dispose remove the subscription.
 */
using System.Collections.Generic;
using Locations.Managers;
using Pirates;

namespace Locations
{
	using Types = Pirates.Types;
	public class LocationBuilder : LocationUnit
	{
		[Injection.Inject]
		private CoordinateConverter _coordinateConverter;

		[Injection.Inject]
		private LocationPathFinderManager _pathFinderManager;

		private LocationBuilding _currentBuilding;
		private PointF _buildingCoords = new PointF(0f, 0f);
		private int _buildingSize;

		public int BuilderId;

		public bool IsPraying;

		public LocationBuilder()
		{
		}

		/// <summary>
		/// Shared by all builders: the target point and path buffer are reused on each call instead
		/// of being allocated.
		/// </summary>
		static readonly List<Point> TempPointList = new List<Point>(16);
		static readonly PointF TempPoint = new PointF(0f, 0f);
		static readonly System.Random Random = new System.Random();

		public override void SetContent(int id, int unitId, int level)
		{
		}

		public override Types.UnitMovementType MovementType
		{
			get { return Types.UnitMovementType.GROUND; }
		}

		/// <summary>
		/// With instant, the current path is finished at once and a new target is picked. The new
		/// move still waits 2 to 4, because instant isn't passed on.
		/// </summary>
		public void StartBuild(LocationBuilding currentBuilding, bool instant)
		{
			_currentBuilding = currentBuilding;
			Mover.OnEndPath += this.OnBuilderCameToTarget;

			if (instant)
			{
				Mover.FinishPath();
				SetRandomBuildPosition();
			}
		}

		public void StopBuild()
		{
			_currentBuilding = null;
			Mover.OnEndPath -= this.OnBuilderCameToTarget;
		}

		private void OnBuilderCameToTarget(LocationUnit builder)
		{
			if (builder && builder.Mover)
			{
				builder.Mover.RotateUnitTo(_currentBuilding.PositionCenter);
			}

			builder.AnimationComponent.Attack();
			SetRandomBuildPosition();
		}

		public void SetRandomBuildPosition(bool instant = false)
		{
			// Returns without moving when no building is set.
			PointF targetPosition = GetRandomUnitPosition(_currentBuilding, TempPoint);
			if (targetPosition == null)
			{
				return;
			}

			TempPointList.Clear();
			List<Point> path = _pathFinderManager.Find(PositionF, targetPosition, TempPointList);
			// The delay is 0 when instant is set, otherwise 2 to 4, since Random.Next excludes its
			// upper bound.
			Mover.SetPathAndDelay(path, null, instant ? 0 : Random.Next(2, 5));
		}

		/// <summary>
		/// Picks one of four side points of the building's square and writes it into result.
		/// Example: a building at (10, 10) with size 4 gives (12, 10), (10, 12), (13.9, 12) or (12,
		/// 13.9), where the 0.1 keeps the far sides inside.
		/// </summary>
		private PointF GetRandomUnitPosition(LocationBuilding currentBuilding, PointF result)
		{
			if (currentBuilding == null)
				return null;

			int random = Random.Next(1, 5);
			_buildingCoords.x = currentBuilding.PositionF.x;
			_buildingCoords.y = currentBuilding.PositionF.y;
			_buildingSize = currentBuilding.SquareSize;

			if (result == null)
			{
				result = new PointF(0f, 0f);
			}

			// A Mainmast uses a 2-cell square offset by 1.5 from its position, in place of its own
			// size.
			if (currentBuilding.Type == Types.BuildingType.Mainmast)
			{
				_buildingCoords.x = currentBuilding.PositionF.x + 1.5f;
				_buildingCoords.y = currentBuilding.PositionF.y + 1.5f;
				_buildingSize = 2;
			}

			switch (random)
			{
			case 1:
				result.x = _buildingCoords.x + _buildingSize / 2f;
				result.y = _buildingCoords.y;
				break;
			case 2:
				result.x = _buildingCoords.x;
				result.y = _buildingCoords.y + _buildingSize / 2f;
				break;
			case 3:
				result.x = _buildingCoords.x + _buildingSize - 0.1f;
				result.y = _buildingCoords.y + _buildingSize / 2f;
				break;
			case 4:
				result.x = _buildingCoords.x + _buildingSize / 2f;
				result.y = _buildingCoords.y + _buildingSize - 0.1f;
				break;
			}

			return result;
		}

		public override void SetContent(int objectId)
		{
			base.SetContent(objectId);

			Speed = 30;
			DefaultSpeed = 30;

			Mover.IsCanJump = true;

			LoadView("unit_minion_orange", true);
		}

		public override void Dispose()
		{
			base.Dispose();

			if (Mover)
			{
				Mover.OnEndPath -= this.OnBuilderCameToTarget;
			}
		}
	}
}
