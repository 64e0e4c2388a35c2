/*
 * Specializes TrainLogic for spell production at market buildings, each of which gets a
 * SpellTrainComponent. The overridden OnTick advances each queue's timers in milliseconds and
 * finishes spells one at a time into the spell storage of the same building, notifying the server
 * for each spell. A building found in the upgrade logic has its queue frozen. Destroyed buildings
 * are compacted out of the shared building list during the pass. The tick handler unsubscribes
 * when no remaining entry has work.
 */
namespace Locations.Logics.Train
{

	using Common.Data;

	using Locations.Components;

	using Managers;

	using Net;

	using Pirates;
	using Pirates.Managers;
	using Pirates.Records;
	using Pirates.Types;

	public class SpellTrainLogic : TrainLogic
	{
		public delegate void OnUpdateStorageHandler(int buildingId);

		[Injection.Inject]
		private SpellStorageLogic _spellStorageLogic;

		[Injection.Inject]
		public ServerRequestManager _serverRequestManager;

		public event OnUpdateStorageHandler OnUpdateStorage;

		[Injection.Inject]
		private AudioManager _audioManager;

		[Injection.Inject]
		private SpellRecordMap _spellsMap;

		[Injection.Inject]
		private LocationUpgradeLogic _upgradeLogic;

		[Injection.Inject]
		private LevelManager _levelManager;


		public override void Dispose()
		{
			// Dispose does nothing unless the logic has been initialized.
			if (this.Initialized)
			{
				base.Dispose();
				this._spellsMap = null;
				this._spellStorageLogic = null;
				this._upgradeLogic = null;
				this._levelManager = null;
			}
		}

		protected override void PutToElementsStorage(int id, int buildingId, int count = 1)
		{

			// Adds one spell at a time so OnUpdateStorage fires once per spell; GetById returns
			// null for a building without storage, so buildingId must be a registered market. The
			// sound plays once per call.
			for (int i = 0; i < count; i++)
			{
				_spellStorageLogic.GetById(buildingId).Add(id, 1);
				if (OnUpdateStorage != null)
				{
					OnUpdateStorage(buildingId);
				}
			}

			_audioManager.Play("sound_spell_complete", AudioClipChannel.Sound);
		}

		protected override void OnBuildingAddHandler(LocationBuilding building)
		{
			base.OnBuildingAddHandler(building);
			if (building.Type == BuildingType.Market)
			{
				SpellTrainComponent train = building.GetOrAddComponent<SpellTrainComponent>();
				this.AddComponent(building, train);
			}
		}

		protected override void OnTick()
		{
			// The base pass ticks every component before the spell-specific timing below.
			base.OnTick();
			var collection = _collection;
			if (collection == null || collection.Count == 0)
			{
				LogicTick -= OnTick;
				return;
			}
			
			int len = collection.Count;
			int i = 0;
			int index = 0;
			int removedCount = 0;
			for (; i < len; i++)
			{
				var building = collection[i];
				// Unity's bool conversion is false for destroyed objects, so those entries are
				// skipped and squeezed out.
				if (building)
				{
					// Live entries shift down to the write index; for [A, destroyed, B], B moves
					// to slot 1 and slot 2 is nulled.
					if (index != i)
					{
						collection[index] = building;
						collection[i] = null;
					}
					index++;
					
					TrainComponent train;
					_trains.TryGetValue(building.Id, out train);
					var trainComp = train as SpellTrainComponent;
					// While upgrading, LastUpdate is moved to now so the upgrade time is never
					// counted as elapsed training time.
					if (trainComp && _upgradeLogic.Contains(building.Id))
					{
						trainComp.LastUpdate = CurrentTime;
						continue;
					}
					if (trainComp == null)
					{
						removedCount++;
						continue;
					}
					var elements = trainComp.Collection;
					if (elements == null || elements.Count == 0)
					{
						trainComp.RemoveAll();
                        removedCount++;
						continue;
					}
					
					bool finished = false;
					TrainElementSummary element = elements[0];
					int currentTime = CurrentTime;
					// Elapsed milliseconds since the last update come off both the current item's
					// remaining time and the queue's total.
					int elapsedTime = currentTime - trainComp.LastUpdate;
					trainComp.RemainingTime -= elapsedTime;
					trainComp.TotalTime -= elapsedTime;
					trainComp.LastUpdate = currentTime;

					DispatchTick(building.Id);

					// Several spells can finish in one tick after a long gap. Each finished spell
					// adds the next element's creationTime in milliseconds; for example, -500 plus
					// a 2 second spell gives 1500.
					while (trainComp.RemainingTime <= 0)
					{
						trainComp.Remove(element.id, 1, false);
						PutToElementsStorage(element.id, building.Id, 1);
                        
						_serverRequestManager.spellCreateFinished(building.Id);
						// When the head element's quantity reaches zero it is dropped, and the
						// next head is taken or the queue is zeroed.
						if (element.quantity <= 0)
						{
							trainComp.Remove(element.id);
							if (elements.Count <= 0)
							{
								trainComp.RemainingTime = 0;
								trainComp.TotalTime = 0;
								DispatchChangeQueue(building.Id);
								break;
							}
							element = elements[0];
						}
						trainComp.RemainingTime += _spellsMap.GetById(element.id).creationTime * 1000;
						finished = true;
					}
					if (finished)
					{
						DispatchChangeQueue(building.Id);
					}
				}
			}
			
			// After the loop i equals len, so only RemoveRange runs, trimming the tail slots left
			// behind by shifting.
			if (index != i)
			{
				len = collection.Count;
				while (i < len)
				{
					collection[index++] = collection[i++];
				}
				collection.RemoveRange(index, len - index);
			}
			
			// len still holds the pre-trim count; the handler unsubscribes once every entry lacked
			// a component or had an empty queue.
			if (removedCount >= len)
			{
				LogicTick -= OnTick;
			}
		}

		protected override ITrain Component()
		{
			return new SpellTrainComponent();
		}
	}
}
