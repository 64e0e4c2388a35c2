/*
 * Holds which guides the player has completed and claimed, as the server reports them, and raises
 * an event on each change; GuideProxy instances read this state and relay the events. Update
 * replaces the whole state and Completed and Claimed add to it. Take only sends the claim request;
 * its answer is expected to come back through Claimed. Run builds the step that walks the player
 * through one guide and hands it to the action manager, stopping any earlier step first. Tutorial
 * mediators are fetched lazily from the mediator context set in Config and cached per type.
 */
using System;
using System.Collections.Generic;
using Context;
using Injection;
using MVC.Configurations;
using MVC.Mediator;
using Net;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Tutorial;
using UnityEngine;

namespace Pirates.Managers
{
    /// <summary>
    /// The captain's guides: which ones the player has completed and claimed, as the server tells
    /// them, the claim request, and the step that leads the player through an open guide with the
    /// tutorial's arrow.
    /// </summary>
    public class GuideManager : IConfigurable, IDisposable
    {
        [Inject]
        private GuideRecordMap _guideRecordMap;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private BuildingRecordMap _buildingRecordMap;

        /// <summary>
        /// Claimed also adds its id here, so a guide claimed through it counts as completed too.
        /// </summary>
        private readonly HashSet<int> _completed = new HashSet<int>();
        private readonly HashSet<int> _claimed = new HashSet<int>();
        private readonly Dictionary<Type, ITutorialMediator> _mediators = new Dictionary<Type, ITutorialMediator>();
        private readonly OneListener _updateListener = new OneListener();
        private readonly OneListener<int> _completedListener = new OneListener<int>();
        private readonly OneListener<int> _claimedListener = new OneListener<int>();
        private IMediatorContext _mediatorContext;
        /// <summary>
        /// The one running guide step, or null; Run and Dispose end it through StopStep.
        /// </summary>
        private GuideStep _step;

        public event Action UPDATE
        {
            add { _updateListener.Add(value); }
            remove { _updateListener.Remove(value); }
        }

        public event Action<int> COMPLETED
        {
            add { _completedListener.Add(value); }
            remove { _completedListener.Remove(value); }
        }

        public event Action<int> CLAIMED
        {
            add { _claimedListener.Add(value); }
            remove { _claimedListener.Remove(value); }
        }

        public GuideRecord[] Records
        {
            get { return _guideRecordMap.Collection; }
        }

        /// <summary>
        /// These setters go straight to the arrow mediator, so they need Config to have run first.
        /// </summary>
        public float ArrowRotation
        {
            set { GetTutorialMediator<TutorialArrowMediator>().ArrowRotation = value; }
        }

        public bool EnableAutoRotation
        {
            set { GetTutorialMediator<TutorialArrowMediator>().EnableAutoRotation = value; }
        }

        public Component PointTarget
        {
            set { GetTutorialMediator<TutorialArrowMediator>().PointTarget = value; }
        }

        public void Config(IContext context)
        {
            _mediatorContext = context.Get<IMediatorContext>();
        }

        public T GetTutorialMediator<T>() where T : ITutorialMediator
        {
            ITutorialMediator mediator;
            // The first request for a type resolves it from the context and keeps it; later calls
            // for the same type return that same instance.
            if (!_mediators.TryGetValue(typeof(T), out mediator))
            {
                mediator = (ITutorialMediator)_mediatorContext.Get(typeof(T));
                _mediators.Add(typeof(T), mediator);
            }
            return (T)mediator;
        }

        public bool IsCompleted(int guideId)
        {
            return _completed.Contains(guideId);
        }

        public bool IsClaimed(int guideId)
        {
            return _claimed.Contains(guideId);
        }

        /// <summary>
        /// The whole state, as the server sends it on login.
        /// </summary>
        public void Update(int[] completed, int[] claimed)
        {
            // Replaces rather than merges, and raises only UPDATE: no COMPLETED or CLAIMED event
            // fires for ids in the new state.
            _completed.Clear();
            _claimed.Clear();
            if (completed != null)
            {
                _completed.UnionWith(completed);
            }
            if (claimed != null)
            {
                _claimed.UnionWith(claimed);
            }
            _updateListener.Invoke();
        }

        public void Completed(int[] ids)
        {
            foreach (var id in ids)
            {
                // HashSet.Add returns false for an id already held, so COMPLETED fires once per
                // newly completed id. UPDATE fires once for the whole call, even when nothing was
                // new.
                if (_completed.Add(id))
                {
                    _completedListener.Invoke(id);
                }
            }
            _updateListener.Invoke();
        }

        public void Claimed(int id)
        {
            _completed.Add(id);
            if (_claimed.Add(id))
            {
                _claimedListener.Invoke(id);
            }
            _updateListener.Invoke();
        }

        /// <summary>
        /// Asks the server for the reward of a completed guide; its answer claims it.
        /// </summary>
        public void Take(int guideId)
        {
            _serverRequest.guideTake(guideId);
        }

        /// <summary>
        /// Starts the step that shows the player how to do the guide, in place of one still
        /// running.
        /// </summary>
        public void Run(int guideId)
        {
            var record = _guideRecordMap.Get(guideId);
            if (record == null)
            {
                return;
            }

            // The previous step is stopped before the object type is checked, so an unsupported
            // type still ends a running step and leaves none.
            StopStep();
            switch (record.objectType)
            {
                case GameObjectType.Building:
                    // An object level of 1 or below means putting the building up, and a higher
                    // level means upgrading it: level 1 gives GuideBuildBuilding, level 3 gives
                    // GuideUpgradeBuilding.
                    _step = record.objectLevel <= 1 ? (GuideStep)new GuideBuildBuilding(record) : new GuideUpgradeBuilding(record);
                    break;
                case GameObjectType.Unit:
                    _step = new GuideCreateTroops(record);
                    break;
                case GameObjectType.Card:
                    _step = new GuideResearchSkill(record);
                    break;
                default:
                    return;
            }
            _actionManager.AddAction(_step);
        }

        public IGuideProxy CreateReference()
        {
            return new GuideProxy(this);
        }

        /// <summary>
        /// The guide's name in the player's language; a building or unit guide names its
        /// building or its count.
        /// </summary>
        public string GetTitle(GuideRecord record)
        {
            // The localized name is used as a format string: for a title like 'Train {0}' with
            // objectsCount 5, a unit guide gives 'Train 5'. A building guide whose building record
            // is missing gets the title unformatted.
            var title = _localizationManager.Get(record.name);
            switch (record.objectType)
            {
                case GameObjectType.Building:
                    var buildingRecord = _buildingRecordMap.GetBuildingRecord(record.objectId);
                    return buildingRecord == null ? title : string.Format(title, _localizationManager.Get(buildingRecord.name));
                case GameObjectType.Unit:
                    return string.Format(title, record.objectsCount);
                default:
                    return title;
            }
        }

        public void Dispose()
        {
            StopStep();
        }

        private void StopStep()
        {
            // Only an unfinished step is failed and disposed; a step that has already completed is
            // just dropped.
            if (_step != null && !_step.IsCompleted)
            {
                _step.Complete(false);
                _step.Dispose();
            }
            _step = null;
        }
    }
}
