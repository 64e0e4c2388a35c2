/*
 * Client-side model of one map march, filled either from full march info or from an incoming
 * attack report, then queried for status, timing, target and cargo. Timing is held as an absolute
 * finish time on the Environment.TickCount clock in seconds. Remaining and passed time, progress
 * and interpolated position are therefore recomputed on every read. Each Set from full info copies
 * the current status into the previous status, which lets callers detect transitions such as
 * entering or leaving garrison. Target name and icon come from injected record maps for deposits
 * and NPCs, and from server data otherwise.
 */
using System.Linq;
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using UnityEngine;
using System;
using Pirates.Types;

namespace Map {

	public class MapMarch : IDisposable {

		public float delayToRemove;
		public bool needDelayToRemove;
		public bool delayToRemoveStarted;

		[Inject] UnitRecordMap _unitRecordMap;
		[Inject] MapUserManager _mapUserManager;
		[Inject] Records.MapDepositRecordMap _depositRecordMap;
		[Inject] Records.MapNpcRecordMap _npcRecordMap;
		[Inject] BuffManager _buffManager;
		
		int _marchId;
		Point _from;
		Point _to;
		MapUser _owner;
		bool _includeHero;
		float _totalTime;
		float _finishTime;
		MapMarchFullInfo _data;
		int _serverId;
		float _finishTimeToStart;
		ItemLevelCount[] _units;
		ItemCount[] _resources;
		bool _blocked;
		MapMarchObjectInfo _dataObject;
		
		MarchStatus _status;
		
		MarchStatus _previousStatus;
		
		MapAttackingMarch _attackingData;

		public MapMarch() {
		}
		
		public void Set(MapMarchFullInfo data, bool isUser, bool attackToSelf) {
			_data = data;
			
			_serverId = data.serverId;
			
			_marchId = data.marchId;
			
			_from = data.from;
			_to = data.to;
			
			_owner = data.owner;
			_includeHero = data.includeHero;
					
			_totalTime = data.TotalTime;
			
			_units = data.units;
			_blocked = data.blocked;
			
			_dataObject = data.objectInfo;

			// Status history is shifted before the new status is written, so each Set call is one
			// transition step; setting the same status twice leaves previous and current equal.
			_previousStatus = _status;
			_status = data.status;
			
			IsSelf = isUser;
			IsMarhToAttackSelf = attackToSelf;
			
			MarchFightMode = data.fightMode;

			_resources = data.resources;

			// SetTime replaces the TotalTime copied above with remaining plus passed time.
			SetTime(data.remainingTime, data.passedTime);

			// The removal delay is reset on every update; an NPC march heading back is then
			// flagged for a one-second delay.
			delayToRemoveStarted = false;
			delayToRemove = 0;
			if (data.type == MarchType.Npc && data.status == MarchStatus.GoBack) {
				needDelayToRemove = true;
				delayToRemove = 1f;
			}
		}

		/// <summary>
		/// Builds a march from an attack report aimed at the player. Status is fixed to Hike, and
		/// the type is GroupFight when more than one support is listed and Fight otherwise. A
		/// missing owner becomes an empty MapUser.
		/// </summary>
		public void Set(MapAttackingMarch data) {
			_marchId = data.marchId;
			_serverId = data.serverId;
			
			_status = MarchStatus.Hike;
			
			_data = new MapMarchFullInfo(); 
			_data.type = data.supports != null && data.supports.Length > 1 ? MarchType.GroupFight : MarchType.Fight;
			_owner = data.owner != null ? data.owner : new MapUser();

			_attackingData = data;
			// A hero record with an empty name is treated as no hero.
			_attackingData.heroInfo = data.heroInfo == null || string.IsNullOrEmpty(data.heroInfo.name) ? 
				null : data.heroInfo;
			
			IsMarhToAttackSelf = true;
			_includeHero = (data.heroInfo != null);
			
			// Only the target id is filled, and it is set to the march id; route, timing and units
			// are not taken from the report.
			_dataObject = new MapMarchObjectInfo();
			_dataObject.id = _marchId;
		}

		/// <summary>
		/// Example: remaining 30 and passed 10, read at a clock of 1000 s, give finish time 1030
		/// and total 40; at 1010 RemainingTime is 20 and PassedTime is 20.
		/// </summary>
		public void SetTime(float remainingTime, float passedTime) {
			var timestamp = Environment.TickCount/1000f;
			_finishTime = timestamp + remainingTime;
			_totalTime = remainingTime + passedTime;
		}		

		public MapAttackingMarch AttackingData { get { return _attackingData; } }
		public bool IsMarhToAttackSelf { get; private set; }
		public MarchFightMode MarchFightMode { get; private set; }

		public bool IsMarchStatus { get { return _status == MarchStatus.GoBack || _status == MarchStatus.Hike; } }
		public bool IsGarrisonStatus { get { return _status == MarchStatus.Standing; } }
		public bool IsWaitingForBattle { get { return _status == MarchStatus.Standing && _data.type == MarchType.Fight; } }

		public MarchStatus Status { get { return _status; } }
		public MarchType Type { get { return _data.type; } }
		
		public Point To { get { return _to; } }
		public Point From { get { return _from; } }
		
		/// <summary>
		/// Moves linearly from From to To by the share of time passed; the clamp keeps a finished
		/// march at To.
		/// </summary>
		public Point CurrentCoords { get { return (Point)Vector2.Lerp((Vector2)_from, (Vector2)_to, Mathf.Clamp01(PassedTime/TotalTime)); } }

		public MapUser Owner { get { return _owner; } } // Attention can return null!
		public bool IncludeHero { get { return _includeHero; } }
		
		public int MarchId { get { return _marchId; } }
		
		public float TotalTime { get { return _totalTime; } }

		public void Block() {
			_blocked = true;
		}

		public float RemainingTime { get { return _finishTime - Environment.TickCount / 1000f; } }
		public float PassedTime { get { return TotalTime - RemainingTime; } }

		public float Progress {
			get {
				// A zero or negative total counts as complete instead of being divided by, and
				// time past the total also reports 1.
				if (_totalTime <= 0) {
					return 1;
				}
				float passedTime = PassedTime;
				if (passedTime > _totalTime) {
					return 1;
				}
				return Mathf.Clamp01(passedTime / _totalTime);
			}
		}
		
		public float RemainingTimeToStart { get { return _finishTimeToStart - Environment.TickCount/1000f; } }
		public ItemCount[] Resources { get { return _resources; } }
		public bool IsSelf { get; private set; }
		public int ServerId { get { return _serverId; } }
		public ItemLevelCount[] Units { get { return _units; } }
		public int UnitsCount { get { return _units != null ? _units.Sum(u => u.count) : 0; } }

		public float UnitsCarrying {
			get {
				float sum = 0;

				if (_units != null) {
					foreach (var u in _units) {
						var unitRecord = _unitRecordMap.GetById(u.id);
						var unitLevel = unitRecord.GetLevelInfo(u.level);
						
						// Example: capacity 10 and count 5 give 50 before the capacity buff for
						// that unit type is applied; the buffed values are summed over all stacks.
						var count = (float)unitLevel.capacity * u.count;
						count = (float)_buffManager.GetBuffValue(IncludeHero, GameObjectType.Unit, GameActionType.Undefined, BuffType.Capacity, u.id, false).Calculate(count);
						
						sum += count;
					}
				}
				return sum;
			}
		}

		public int TargetId { get { return _dataObject.id; } }
		public int TargetLevel { get { return _dataObject.level; } }
		public string TargetIcon {
			get { 
				switch (_dataObject.type) {
					case MapMarchObjectType.Deposit:
						// Deposit icons are indexed by the target level, so that level must exist
						// in the deposit record.
						return _depositRecordMap.Get(_dataObject.id).levels[_dataObject.level].icon;
					case MapMarchObjectType.Npc:
						return _npcRecordMap.Get(_dataObject.id).icon;
					case MapMarchObjectType.User:
						return _dataObject.icon;
					default :
						return _dataObject.icon;
				}
			}
		}
		public string TargetName{
			get {
				switch (_dataObject.type) {
					case MapMarchObjectType.Npc:
						return _npcRecordMap.Get(_dataObject.id).name;
					case MapMarchObjectType.Deposit:
						return _depositRecordMap.Get(_dataObject.id).name;
					case MapMarchObjectType.User:
						return _dataObject.name;
					default:
						return _dataObject.name;
				}
			}
		}
		
		public int TargetMaxCollectedResourcesCount { get { return _dataObject == null ? 0 : _dataObject.maxCollectResourcesCount; } }
		public MapMarchObjectType TargetType { get { return _dataObject.type; } }
		

		public bool Disposed { get; private set; }
		public bool Completed { get; private set; }
		public bool Blocked { get { return _blocked; } }

		public bool IsPreviousGarrisonStatus { get { return _previousStatus == MarchStatus.Standing; } }
		public bool IsPreviousMarchStatus { get { return _previousStatus == MarchStatus.GoBack || _previousStatus == MarchStatus.Hike; } }

		public MarchStatus PreviousStatus { get { return _previousStatus; } }
		public MapMarchHeroInfo HeroInfo { get { return _data != null ? _data.heroInfo : null; } }

		public void Dispose() {
			Disposed = true;
		}

		public void Complete() {
			Completed = true;
		}

		/// <summary>
		/// True when the march type equals any listed type; an empty list gives false.
		/// </summary>
		public bool AnyType(params MarchType[] types) {
			for (int i = 0; i < types.Length; ++i) {
				if (types[i] == Type) {
					return true;
				}
			}
			return false;
		}
	}
}
