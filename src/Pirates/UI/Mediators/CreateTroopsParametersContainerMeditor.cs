/*
 * Fills the unit characteristics panel from the unit's record. For each id in InfoProgress it asks
 * a factory for a progress-bar mediator, and for each id in InfoText a text mediator, then binds
 * each to a new row in the view and keeps it for later teardown. Mediate creates and injects the
 * factory, so it must run before SetData. SetData unmediates the previous rows before building new
 * ones.
 */
using Injection;
using MVC;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using System.Collections.Generic;

namespace Pirates.UI.Mediators
{
    public class CreateTroopsParametersContainerMeditor
    {
        #region Injects

        [Inject]
        private readonly IInject _inject;

        [Inject]
        private readonly IStateDispatcher _stateDispatcher;

        [Inject]
        private readonly UnitRecordMap _unitRecordMap;

        [Inject]
        private readonly LocalizationManager _localizationManager;
        #endregion
        #region Private fields

        private int _currentUnitId;
        private int _currentUnitLevel;

        private InfoUpgradeParametersContainerView _view;
        /// <summary>
        /// Created and injected in Mediate, and set to null in Unmediate.
        /// </summary>
        private CreateTroopsPBMediatorFactory _progressBarsMediatorFactory;

        private readonly List<CreateTroopsPBBaseMediator>  _mediatorCollection = new List<CreateTroopsPBBaseMediator>();
        private readonly List<CreateTroopsTBBaseMediator> _textCollection = new List<CreateTroopsTBBaseMediator>();

        
        #endregion

        #region Constructors

        public CreateTroopsParametersContainerMeditor(){}

        #endregion

        #region Public methods
        public void Mediate(InfoUpgradeParametersContainerView view)
        {
            _view = view;
            _progressBarsMediatorFactory = new CreateTroopsPBMediatorFactory();
            // The factory receives its dependencies through the injector before Initialize runs.
            _inject.Inject(_progressBarsMediatorFactory);
            _progressBarsMediatorFactory.Initialize();
        }

        public void Unmediate()
        {
            UnmediateProgressBars();
            UnmediateText();
            _progressBarsMediatorFactory = null;
            _view = null;
        }

        /// <summary>
        /// Earlier mediators are unmediated and the view cleared first. If the unit record is
        /// missing, the panel stays empty.
        /// </summary>
        public void SetData(int unitId, int unitLevel)
        {
            _currentUnitId = unitId;
            _currentUnitLevel = unitLevel;

            UnmediateProgressBars();
            UnmediateText();

            _view.Clear();
            var unitRecord = _unitRecordMap.GetById(unitId);
            if (unitRecord != null)
            {
                AddProgressBars(unitRecord.InfoProgress);
                AddText(unitRecord.InfoText);
            }
        }

        /// <summary>
        /// Ids for which the factory returns no mediator, or for which the view adds no row, are
        /// skipped. Only mediators that were bound are tracked.
        /// </summary>
        private void AddProgressBars(string[] ids)
        {
            foreach (var id in ids)
            {
                var progressBarMediator = _progressBarsMediatorFactory.GetProgressBarMediator(id);
                if (progressBarMediator != null)
                {
                    var progressBarView = _view.AddProgressBar();
                    if (progressBarView != null)
                    {
                        progressBarMediator.Mediate(progressBarView);
                        // The unit record is fetched again for each bar rather than passed in.
                        progressBarMediator.SetUnitData(_unitRecordMap.GetById(_currentUnitId), _currentUnitLevel);
                        _mediatorCollection.Add(progressBarMediator);
                    }
                }
            }
        }

        private void AddText(string[] ids)
        {
            foreach (var id in ids)
            {
                var textMediator = _progressBarsMediatorFactory.GetTextMediator(id);
                if (textMediator != null)
                {
                    var progressBarView = _view.Addtext();
                    if (progressBarView != null)
                    {
                        textMediator.Mediate(progressBarView);
                        textMediator.SetUnitData(_unitRecordMap.GetById(_currentUnitId), _currentUnitLevel);
                        _textCollection.Add(textMediator);
                    }
                }
            }
        }
        
        /// <summary>
        /// Unmediates every tracked bar and then empties the list, so a second call does nothing.
        /// </summary>
        public void UnmediateProgressBars()
        {
            foreach (var pb in _mediatorCollection)
            {
                pb.Unmediate();
            }
            _mediatorCollection.Clear();
        }

        public void UnmediateText()
        {
            foreach (var t in _textCollection)
            {
                t.Unmediate();
            }
            _textCollection.Clear();
        }

        /// <summary>
        /// Sets only the panel title; the rows take their data from SetUnitData.
        /// </summary>
        public void Localize()
        {
            _view.SetTitleText(_localizationManager.Get("unit_character"));
        }
        #endregion
    }
}
