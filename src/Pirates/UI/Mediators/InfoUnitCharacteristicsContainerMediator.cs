/*
 * Fills the unit info window's characteristics panel with one progress-bar row per id in the unit
 * record's InfoProgress and one text row per id in InfoText. Mediate creates a row-mediator
 * factory, injects it and initializes it. SetData needs Mediate first: it releases the previous
 * rows, clears the view, then asks the factory for a mediator per id, binds it to a newly added
 * view row and hands it the unit and level. The bound row mediators are kept in two lists so the
 * next SetData, or an explicit UnmediateProgressBars or UnmediateText call, can release them;
 * Unmediate itself only drops the view and factory.
 */
using System.Collections.Generic;
using Injection;
using MVC;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoUnitCharacteristicsContainerMediator
    {
        [Inject]
        private IInject _inject;
        [Inject]
        private IStateDispatcher _stateDispatcher;
        [Inject]
        private UnitRecordMap _unitRecordMap;
        [Inject]
        private LocalizationManager _localizationManager;
        
        private UnitRecord _unitRecord;
        private UnitLevelRecord _unitLevelRecord;
        private int _currentUnitLevel;
        
        private InfoUnitCharacteristicsContainerView _view;
        private CreateTroopsPBMediatorFactory _progressBarsMediatorFactory;
        /// <summary>
        /// Row mediators currently bound to progress-bar rows. UnmediateProgressBars empties this
        /// list.
        /// </summary>
        private List<CreateTroopsPBBaseMediator> _mediatorCollection = new List<CreateTroopsPBBaseMediator>();
        private List<CreateTroopsTBBaseMediator> _textCollection = new List<CreateTroopsTBBaseMediator>();
        public InfoUnitCharacteristicsContainerMediator()
        { }

        public void Mediate(InfoUnitCharacteristicsContainerView view)
        {
            _view = view;
            // A new factory is built on every Mediate call. It is injected before Initialize is
            // called.
            _progressBarsMediatorFactory = new CreateTroopsPBMediatorFactory();
            _inject.Inject(_progressBarsMediatorFactory);
            _progressBarsMediatorFactory.Initialize();
        }

        public void Unmediate()
        {
            _view = null;
            _progressBarsMediatorFactory = null;
        }

        public void SetData(UnitRecord unitRecord, UnitLevelRecord unitLevelRecord, int level)
        {
            _unitRecord = unitRecord;
            _unitLevelRecord = unitLevelRecord;
            _currentUnitLevel = level;
            // Old rows are unmediated before the view's containers are cleared, so no mediator is
            // left holding a row that Clear discards.
            UnmediateProgressBars();
            UnmediateText();
            _view.Clear();
            // With a null record, the panel stays empty after the clearing above.
            if (unitRecord != null)
            {
                AddProgressBars(unitRecord.InfoProgress);
                AddText(unitRecord.InfoText);
            }
        }

        private void AddProgressBars(string[] ids)
        {
            foreach (var progressBarId in ids)
            {
                // An id is skipped if the factory returns no mediator for it, or if the view can't
                // add a row. The list therefore only holds mediators that are bound to a view.
                var progressBarMediator = _progressBarsMediatorFactory.GetProgressBarMediator(progressBarId);
                if (progressBarMediator != null)
                {
                    var view = _view.AddProgressBar();
                    if (view != null)
                    {
                        progressBarMediator.Mediate(view);
                        // Rows get the unit record and the level number; the stored
                        // UnitLevelRecord is not passed on.
                        progressBarMediator.SetUnitData(_unitRecord, _currentUnitLevel);
                        _mediatorCollection.Add(progressBarMediator);
                    }
                }
            }
        }
        
        private void AddText(string[] ids)
        {
            foreach (var id in ids)
            {
                // Same flow as AddProgressBars, but it uses text mediators from the factory and
                // text rows from the view.
                var progressBarMediator = _progressBarsMediatorFactory.GetTextMediator(id);
                if (progressBarMediator != null)
                {
                    var view = _view.Addtext();
                    if (view != null)
                    {
                        progressBarMediator.Mediate(view);
                        progressBarMediator.SetUnitData(_unitRecord, _currentUnitLevel);
                        _textCollection.Add(progressBarMediator);
                    }
                }
            }
        }


        
        public void UnmediateProgressBars()
        {
            foreach (var progressBarMediator in _mediatorCollection)
            {
                progressBarMediator.Unmediate();
            }
            // Cleared after unmediating, so the next SetData starts from an empty list and no
            // mediator is unmediated twice.
            _mediatorCollection.Clear();
        }
        
        public void UnmediateText()
        {
            foreach (var progressBarMediator in _textCollection)
            {
                progressBarMediator.Unmediate();
            }
            _textCollection.Clear();
        }

        public void Localize()
        {
            // Only the panel title is localized here; the rows are not touched.
            _view.SetTitleText(_localizationManager.Get("unit_character"));
        }
    }
}
