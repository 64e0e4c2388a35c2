/*
 * Drives the after-fight report window. On show it needs ReportAfterFightData, or it closes at
 * once. It then pushes localized strings, the hero icon, filtered and sorted unit rows and
 * resource totals into the view, and subscribes to item updates so later resource changes
 * re-render. Details and OK clicks both reload the self location. Details also queues a
 * detailed-report action for the fight log, and OK closes the window. Shown unit losses are scaled
 * by a fixed coefficient before formatting.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Data;
using Locations;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Mediators
{
    public class ReportAfterFightMediator : BaseWindowMediator<ReportAfterFightView>
    {
        /// <summary>
        /// The `as` cast yields null when the window was opened with another data type. ShowStart
        /// relies on that null to close the window.
        /// </summary>
        public ReportAfterFight.Data.ReportAfterFightData Data
        {
            get
            {
                return base.Data as ReportAfterFight.Data.ReportAfterFightData;
            }
        }

        [Injection.Inject]
        private HeroManager _heroManager;
        
        [Injection.Inject]
        private ISpriteManager _spriteManager;
        
        [Injection.Inject]
        private LocalizationManager _localizationManager;
        
        [Injection.Inject]
        private UnitRecordMap _unitRecordMap;
        
        [Injection.Inject]
        private Locations.LocationModel _locationModel;
        
        [Injection.Inject] 
        private global::Managers.ActionManager _actionManager;
        
        
        private ReportAfterFight.Data.ReportAfterFightEntity _reportAfterFightEntity = new ReportAfterFight.Data.ReportAfterFightEntity();
        /// <summary>
        /// Multiplier on raw losses before display, with the result truncated to int. For example,
        /// Loss 7 becomes 5.6, which is shown as 5.
        /// </summary>
        private float _lossCoeficient = 0.8f;

        /// <summary>
        /// Each read fetches every localized string again and writes it into the one cached
        /// instance, so the same object is returned with current texts.
        /// </summary>
        private ReportAfterFight.Data.ReportAfterFightEntity ReportAfterFightEntity
        {
            get
            {
                _reportAfterFightEntity.Win = _localizationManager.Get(UIText.Win);
                _reportAfterFightEntity.Defeat = _localizationManager.Get("defeat");
                _reportAfterFightEntity.ResourceCollected = _localizationManager.Get("battle_recource_collected");
                _reportAfterFightEntity.ResourceLost = _localizationManager.Get("battle_recource_lost");
                _reportAfterFightEntity.TroopsLost = _localizationManager.Get("troops_lost");
                _reportAfterFightEntity.Close = _localizationManager.Get(UIText.Close);
                _reportAfterFightEntity.Details = _localizationManager.Get("details");
                _reportAfterFightEntity.UnitResurrectionHint = _localizationManager.Get("unit_resurrection_hint");
                return _reportAfterFightEntity;
            }
        }

        /// <summary>
        /// Subscribes to the view's click events. UnMediate removes the same handlers.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.OnDetailsClick += OnDetailsClick;
            Target.OnOkClick += OnOkClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.OnDetailsClick -= OnDetailsClick;
            Target.OnOkClick -= OnOkClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // Without report data the window closes without showing, and UpdateData is not
            // reached.
            if (Data == null)
            {
                Close(false);
                return;
            }

            UpdateData();
        }

        protected override void Back()
        {
            // Backing out also reloads and selects the self location, as OK does.
            base.Back();
            _locationModel.LoadAndSelectSelfLocation(true);
        }

        protected override void OnIntentClose()
        {
            // Drops the UPDATE_ITEMS subscription that UpdateData added.
            Data.UPDATE_ITEMS -= DataOnUpdateItems;
            base.OnIntentClose();
        }

        /// <summary>
        /// The order matters. The view's localized entity must be assigned before SetData, because
        /// the view reads its strings there, and Data.Icon is set before SetData so the icon is
        /// applied. UPDATE_ITEMS is hooked last, so later SetItems calls re-render the resource
        /// part.
        /// </summary>
        private void UpdateData()
        {
            Target.ReportAfterFightEntity = ReportAfterFightEntity;
            Data.Icon = _spriteManager.GetSprite(_heroManager.Icon);
            Target.SetUnitsData(GetUnitData(Data));
            Target.SetData(Data);
            Data.UPDATE_ITEMS += DataOnUpdateItems;
        }

        private void DataOnUpdateItems()
        {
            // Re-renders only icon, texts and resources. The unit rows are not rebuilt.
            Target.SetData(Data);
        }

        /// <summary>
        /// Returns null when there are no units. Otherwise it sorts data.UnitsData in place, skips
        /// unknown records and ground heroes, and may return an empty array if every unit is
        /// skipped. The view treats null and empty the same way.
        /// </summary>
        private ReportAfterFight.Data.UnitWindowData[] GetUnitData(ReportAfterFight.Data.ReportAfterFightData data)
        {
            if (data == null || data.UnitsData.IsNullOrEmpty())
            {
                return null;
            }

            Array.Sort(data.UnitsData, UnitTempEntityComparer);   
            
            List<ReportAfterFight.Data.UnitWindowData> addedUnits = new List<ReportAfterFight.Data.UnitWindowData>();
            foreach (var unit in data.UnitsData)
            {
                UnitRecord record = _unitRecordMap.GetById(unit.Id);
                if (record == null || record.type == UnitType.utGroundHero)
                {
                    continue;
                }

                ReportAfterFight.Data.UnitWindowData unitWindowData = new ReportAfterFight.Data.UnitWindowData();
                // When level info is missing, the row still appears, with no icon or name.
                UnitLevelRecord levelInfo = record.GetLevelInfo(unit.Level);
                if (levelInfo != null)
                {
                    unitWindowData.Icon = _spriteManager.GetSprite(levelInfo.prefabInfo);
                    unitWindowData.Name = _localizationManager.Get(levelInfo.name);
                }

                int losses = (int)(unit.Loss * _lossCoeficient);
                // The short format fills the row label, and the wide format is kept for the unit's
                // info bubble.
                unitWindowData.UnitInfo = TextReportFormat.UnitsLossesInfoFormat(losses, unit.TotalQuantity, false);
                unitWindowData.UnitsInfoWide = TextReportFormat.UnitsLossesInfoFormat(losses, unit.TotalQuantity, true);
                addedUnits.Add(unitWindowData);
            }
            return addedUnits.ToArray();
        }

        /// <summary>
        /// Orders units by ascending trainPosition. Null entries or unknown records compare equal,
        /// and Array.Sort is not stable, so the order among equal units is not kept.
        /// </summary>
        private int UnitTempEntityComparer(ReportAfterFight.Data.UnitData first, ReportAfterFight.Data.UnitData second)
        {
            if (first == null || second == null)
            {
                return 0;
            }
            
            UnitRecord firstUnit = _unitRecordMap.GetById(first.Id);
            UnitRecord secondUnit = _unitRecordMap.GetById(second.Id);
            
            if (firstUnit == null || secondUnit == null)
            {
                return 0;
            }

            if (firstUnit.trainPosition == secondUnit.trainPosition)
            {
                return 0;
            }

            if (firstUnit.trainPosition > secondUnit.trainPosition)
            {
                return 1;
            }

            return -1;
        }

        private void OnDetailsClick()
        {
            // Queues the detailed report for this fight and loads the self location. Unlike OK, it
            // does not close the window here.
            _actionManager.AddAction(new ActionDetailedReport(Data.FightLogId));
            _locationModel.LoadAndSelectSelfLocation(true);
        }

        private void OnOkClick()
        {
            _locationModel.LoadAndSelectSelfLocation(true);
            Close(false);
        }
    }
}
