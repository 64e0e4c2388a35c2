/*
 * Keeps one ResearchComponent for each Research or Bastion building, keyed by building id and
 * created when the building manager reports the building added. Callers start, run, finish or
 * cancel research by building id. Each call looks the component up, logs and returns if there is
 * none, passes the work to the component and raises the matching listener. A logic tick handler
 * advances running research and flags components as paused while an attached IResearchPause still
 * has time left. When a research expires, the handler reports it to the server before completing
 * it locally. Research levels from server summaries are written into the level manager.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Locations.Components;
using Locations.Managers;
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Locations.Logics
{
	public class ResearchLogic : LocationLogic
	{
		#region Delegates	
		public delegate void OnActionHandler(int buildingId);
		#endregion

		#region Injections
		[Injection.Inject]
		private GameStateManager _gameStateManager;
		[Injection.Inject]
        public ServerRequestManager _serverRequestManager;
		[Injection.Inject]
		private LocationBuildingManager _buildings;
		[Injection.Inject]
		private LevelManager _levelManager;
		[Injection.Inject]
		private LocationUpgradeLogic _upgrade;
        [Injection.Inject]
        private HeroTreatmentLogic _treatment;
        [Injection.Inject] private LocationSelectManager _selectManager;
		#endregion

		#region Dictionaries
		/// <summary>
		/// Keyed by building id; filled only by OnBuildingAddHandler and emptied by
		/// RemoveResearches.
		/// </summary>
		private readonly Dictionary<int, ResearchComponent> _researches;
		#endregion

		#region Events
		private readonly OneListener<int> _onResearchListener = new OneListener<int>();
		private readonly OneListener<int> _onCompleteListener = new OneListener<int>();
		private readonly OneListener<int> _onCancelListener = new OneListener<int>();
		private readonly OneListener<int> _onTickListener = new OneListener<int>();

		public event Action<int> OnResearch
		{
			add { _onResearchListener.Add(value); }
			remove { _onResearchListener.Remove(value); }
		}

		public event Action<int> OnComplete
		{
			add { _onCompleteListener.Add(value); }
			remove { _onCompleteListener.Remove(value); }
		}

		public event Action<int> OnCancel
		{
			add { _onCancelListener.Add(value); }
			remove { _onCancelListener.Remove(value); }
		}

		public event Action<int> OnTick
		{
			add { _onTickListener.Add(value); }
			remove { _onTickListener.Remove(value); }
		}
		#endregion

		public ResearchLogic()
		{
			_researches = new Dictionary<int, ResearchComponent>();
		}

		#region Public methods
        /// <summary>
        /// One scratch buffer shared by every IsPaused call; it is cleared before each fill so one
        /// component's pause sources never carry over to the next.
        /// </summary>
        private readonly static List<IResearchPause> TempList = new List<IResearchPause>(8);

        /// <summary>
        /// RemoveResearches needs the dictionary still populated, so the components are disposed
        /// and destroyed before it is cleared; the Clear that follows then finds it empty.
        /// </summary>
        public override void Dispose()
        {
            _buildings.ADD -= OnBuildingAddHandler;

            _onCancelListener.RemoveAll();
            _onCompleteListener.RemoveAll();
            _onResearchListener.RemoveAll();
            _onTickListener.RemoveAll();

            LogicTick -= LogicHandler;

            _levelManager.Reset();
            _buildings = null;
            _levelManager = null;
            _upgrade = null;

            RemoveResearches();

            _researches.Clear();
            base.Dispose();
        }

	    /// <summary>
	    /// Subscribes the tick handler again so the new research starts advancing on the next logic
	    /// tick.
	    /// </summary>
	    public void StartResearch(int objectId, ResearchType type, int id)
		{
			ResearchComponent researchComponent;
			_researches.TryGetValue(objectId, out researchComponent);
			if (researchComponent == null)
			{
				Common.Utilities.Logger.Log("ResearchLogic[StartResearch] " + objectId + " has no ResearchComponent");
				return;
			}
			researchComponent.StartResearch(type, id);
			LogicTick += LogicHandler;
			_onResearchListener.Invoke(objectId);
		}

		/// <summary>
		/// With instant set, Finish runs right after the research event, so subscribers see
		/// OnResearch then OnComplete for the same id. Neither this path nor Finish contacts the
		/// server; only the tick handler's expiry branch does.
		/// </summary>
		public void Research(int objectId, ResearchType type, int id, bool instant, float remainingTime = 0)
		{
			ResearchComponent researchComponent;
			_researches.TryGetValue(objectId, out researchComponent);
			if (researchComponent == null)
			{
				Common.Utilities.Logger.Log("ResearchLogic[Research] " + objectId + " has no ResearchComponent");
				return;
			}
            researchComponent.Research(type, id, remainingTime);
            _onResearchListener.Invoke(objectId);
            if (instant) this.Finish(objectId);
        }

		/// <summary>
		/// Completes the research locally and raises OnComplete; no server request is sent from
		/// here.
		/// </summary>
		public void Finish(int objectId)
		{
			ResearchComponent researchComponent;
			_researches.TryGetValue(objectId, out researchComponent);
			if (researchComponent == null)
			{
				Common.Utilities.Logger.Log("ResearchLogic[Finish] " + objectId + " has no ResearchComponent");
				return;
			}
			researchComponent.Finish();
			_onCompleteListener.Invoke(objectId);
		}

		public void Cancel(int objectId)
		{
			ResearchComponent researchComponent;
			_researches.TryGetValue(objectId, out researchComponent);
			if (researchComponent == null)
			{
				Common.Utilities.Logger.Log("ResearchLogic[Cancel] " + objectId + " has no ResearchComponent");
				return;
			}
			researchComponent.Cancel();
			_onCancelListener.Invoke(objectId);
		}

		/// <summary>
		/// Each summary's numeric type is cast straight to ResearchType, so every entry sets the
		/// level for one type and id pair.
		/// </summary>
		public void UpdateResearch(ResearchSummary[] researches)
		{
			foreach (ResearchSummary research in researches)
			{
				_levelManager.SetLevel((ResearchType) research.type, research.id, research.level);
			}
		}

        public ResearchComponent GetResearch(int objectId)
        {
            ResearchComponent component;
            _researches.TryGetValue(objectId, out component);
            return component;
        }
		#endregion
        
		#region Overrides methods
		protected override void Initialize()
		{
			_buildings.ADD += OnBuildingAddHandler;
			LogicTick += LogicHandler;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Dictionary.Add throws if the same building id is reported twice.
		/// </summary>
		private void OnBuildingAddHandler(LocationBuilding building)
		{
			if (building.Type == BuildingType.Research ||
                building.Type == BuildingType.Bastion)
			{
                var component = building.AddComponent<ResearchComponent>();
			    _researches.Add(building.Id, component);
			}
		}

	    /// <summary>
	    /// A research counts as paused while any IResearchPause on the same game object has
	    /// RemainingTime above zero.
	    /// </summary>
	    private bool IsPaused(ResearchComponent component)
	    {
            TempList.Clear();
            component.GetComponents(TempList);
            for (var i = 0; i < TempList.Count; i++)
            {
                if (TempList[i].RemainingTime > 0)
                    return true;
            }
	        return false;
	    }

		/// <summary>
		/// Runs every logic tick. Paused components are flagged and skipped without advancing, and
		/// components already at zero are counted in amount. The rest advance through SetTime and
		/// raise OnTick; a component that reaches zero in this tick is reported to the server,
		/// finished and announced in the same pass.
		/// </summary>
		private void LogicHandler()
		{
			var researchCount = _researches.Count;
			var amount = 0;

			foreach (var pair in _researches)
			{
				var researchComponent = pair.Value;
                var building = researchComponent.LocationBuilding;

			    if (this.IsPaused(researchComponent))
			    {
			        researchComponent.IsPaused = true;
                    continue;
			    }

                // Clears the flag set on an earlier tick once no pause source has time left.
                if (researchComponent.IsPaused)
                    researchComponent.IsPaused = false;

                if (researchComponent.RemainingTime <= 0)
				{
					amount++;
					continue;
				}

                researchComponent.SetTime();
				_onTickListener.Invoke(building.Id);

				if (researchComponent.RemainingTime <= 0)
				{
					// The server is told first, then the component finishes and subscribers
					// receive OnComplete with the building id.
					_serverRequestManager.researchFinished(building.Id);
					researchComponent.Finish();
					_onCompleteListener.Invoke(building.Id);
				}

				if (amount == researchCount)
				{
					LogicTick -= LogicHandler;
				}
			}
		}

		/// <summary>
		/// Each component is disposed and then destroyed immediately rather than at frame end, so
		/// it is gone before the dictionary is cleared.
		/// </summary>
		private void RemoveResearches()
		{
			foreach (var research in _researches.Values)
			{
				research.Dispose();
				UnityEngine.Object.DestroyImmediate(research);
			}
			_researches.Clear();
		}

		/// <summary>
		/// Any type other than the three listed yields an empty string.
		/// </summary>
		private string GetSoundByType(ResearchType type)
		{
			string sound = string.Empty;

			switch (type)
			{
				case ResearchType.HeroItem:
					sound = "sound_improve_hero_dress";
					break;
				case ResearchType.Unit:
					sound = "sound_unit_research_complete";
					break;
				case ResearchType.Spell:
					sound = "sound_spell_research_complete";
					break;
			}

			return sound;
		}
		#endregion
	}
}
