/*
 * Builds the entrance report list from reusable rows. AddReport takes a row parked under _pool, or
 * instantiates the prefab when none is found, then fills it and moves it into the layout
 * container. ClearReports moves every listed row back under _pool and empties the list, so the
 * rows can be taken again on the next show.
 */
using UnityEngine;
using System.Collections.Generic;
using Pirates.UI.WindowsData;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ReportAtTheEntranceView : BaseWindowView
    {
        [SerializeField] private VerticalLayoutGroup _container;
        [SerializeField] private GameObject _pool;
        [SerializeField] private GameObject _reportPrefab;


        /// <summary>
        /// Rows currently in the container, in the order added. The mediator iterates this list on
        /// each tick.
        /// </summary>
        private List<ReportAtTheEntranceItemView> _collection=new List<ReportAtTheEntranceItemView>();

        public void AddReport(ReportAtTheEntraiceItemData reportData, AsyncSprite gerb)
        {
            ReportAtTheEntranceItemView report = null;

            // Passing true also finds inactive rows parked under the pool.
            report = _pool.GetComponentInChildren<ReportAtTheEntranceItemView>(true);
            if (report == null)
                report = Instantiate(_reportPrefab).GetComponent<ReportAtTheEntranceItemView>();

            // If the prefab has no row component, nothing is added or tracked.
            if (report == null)
                return;

            report.SetData(reportData);
            report.SetGerbView(gerb);
            // Reparenting with false keeps local layout values, and the scale is reset so pooled
            // or new rows match the container.
            report.transform.SetParent(_container.transform, false);
            report.transform.localScale = Vector3.one;
            _collection.Add(report);
        }

        public List<ReportAtTheEntranceItemView> Collection { get { return _collection; } }

        public void ClearReports()
        {
            foreach (var report in _collection)
                report.transform.SetParent(_pool.transform, false);
            _collection.Clear();
        }
    }
}
