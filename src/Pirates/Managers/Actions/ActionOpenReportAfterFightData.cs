/*
 * Builds the after-battle report from a battle logic and opens it in the REPORT_OF_THE_ATTACKED
 * window. Unit losses come from the side the player fought on and are merged per unit id and
 * level. The win flag, attacker flag and log id are copied as they are. Result items may not exist
 * yet, so the action either applies them now or subscribes to UpdateItemsResult to fill them in
 * later. The window is opened straight away with that same report object, and Dispose removes the
 * subscription.
 */
using Common.Data;
using Locations;
using Locations.Battle;
using Locations.Logics;
using System.Collections.Generic;
using System.Linq;
using ReportAfterFight.Data;
using Types;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers.Actions
{
    public class ActionOpenReportAfterFightData : ActionBase
    {

        private readonly LocationBattleLogic _locationBattleLogic;
        [Injection.Inject] private IWindowsManager _windowsManager;
        /// <summary>
        /// Kept in a field so a late items event writes into the same instance that was passed to
        /// the window.
        /// </summary>
        private ReportAfterFightData _report;

        public ActionOpenReportAfterFightData(LocationBattleLogic locationBattleLogic)
        {
            _locationBattleLogic = locationBattleLogic;
        }

        public override bool Do()
        {
            _report = new ReportAfterFightData();
            _report.UnitsData = GetUnitsData();
            _report.IsWin =  _locationBattleLogic.IsWin;
            _report.IsAgressor = _locationBattleLogic.IsAttacker;
            _report.FightLogId = _locationBattleLogic.LogId;

            // Null items mean the battle logic has not produced them yet; otherwise they are
            // applied immediately.
            if (_locationBattleLogic.ResultItems == null) _locationBattleLogic.UpdateItemsResult += UpdateItemsResult;
            else UpdateItemsResult();

            _windowsManager.Open(WindowId.REPORT_OF_THE_ATTACKED, _report);

            // Completion is left to the base Do.
            return base.Do();
        }

        /// <summary>
        /// Defender is checked first, so a logic flagged as both uses the defense units; with
        /// neither flag set the array is empty.
        /// </summary>
        private UnitData[] GetUnitsData()
        {
            List<UnitData> result = new List<UnitData>();

                if (_locationBattleLogic.IsDefender)
                {
                    GetUnitsData(_locationBattleLogic.DefenseUnitsStatus, result);
                }
                else  if (_locationBattleLogic.IsAttacker)
                {
                    GetUnitsData(_locationBattleLogic.AttackUnitsStatus, result);
                }
            

            return result.ToArray();
        }

        /// <summary>
        /// Merges statuses sharing unit id and level. For example, two statuses for id 5 level 2
        /// with TotalCount 10/Count 7 and TotalCount 4/Count 4 give one entry with TotalQuantity 14
        /// and Loss 3.
        /// </summary>
        private void GetUnitsData(UnitStatus[] units, List<UnitData> result)
        {
            // A null or empty status array adds nothing.
            if (units.IsNullOrEmpty()) return;

            if (result == null) result = new List<UnitData>();

            var isContained = false;
            foreach (var unit in units)
            {
                isContained = false;
                foreach (var u in result)
                {
                    if (u == null) continue;
                    var set = (unit.UnitId == u.Id &&
                               unit.UnitLevel == u.Level);
                    if (set)
                    {
                        u.TotalQuantity += unit.TotalCount;
                        // Loss is the starting count minus the survivors, e.g. 10 - 7 = 3.
                        u.Loss += unit.TotalCount - unit.Count;
                        isContained = true;
                    }
                }

                // A new entry is added only when no existing entry matched this unit's id and
                // level.
                if (isContained) continue;

                result.Add(new UnitData
                {
                    Id = unit.UnitId,
                    Level = unit.UnitLevel,
                    TotalQuantity = unit.TotalCount,
                    Loss = unit.TotalCount - unit.Count
                });
            }
        }

        public override void Dispose()
        {
            // Removes the handler added in Do when the items were still pending.
            _locationBattleLogic.UpdateItemsResult -= UpdateItemsResult;
            base.Dispose();
        }


        private void UpdateItemsResult()
        {
            _report.SetItems(_locationBattleLogic.ResultItems);
        }
    }
}
