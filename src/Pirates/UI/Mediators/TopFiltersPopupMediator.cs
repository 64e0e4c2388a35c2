/*
 * Runs a single-choice filter popup. On show it builds one localized entry per string in the
 * window data and selects the entry at the data's Index. Checking a toggle writes that entry's
 * position back to Index and closes the popup. Hiding reports the current Index through the data's
 * completion callback, so closing without a choice reports the starting Index.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows.TopFiltersPopup;

namespace Pirates.UI.Mediators
{
    public sealed class TopFiltersPopupMediator : LocalizedWindowMediator<TopFiltersPopupView>
    {
        private TopFiltersPopupModel _model;

        private TopFilterPopupWindowData WindowData { get { return Data as TopFilterPopupWindowData; } }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = WindowData.Title;

            _model = new TopFiltersPopupModel();
            for (var i = 0; i < WindowData.Values.Length; i++)
            {
                _model.ScrollViews.Add(new ItemListFilterModel(i, _localizationManager.Get(WindowData.Values[i])));
            }
            UpdateModel(WindowData.Index);

            Target.Model = _model;
            Target.ON_TGL_CHECKED += OnTglChecked;
        }

        public override void HideStart()
        {
            base.HideStart();
            WindowData.FireComplete();
            Target.ON_TGL_CHECKED -= OnTglChecked;
        }

        private void UpdateModel(int index)
        {
            foreach (var item in _model.ScrollViews)
            {
                var previous = item.IsSelected;
                item.IsSelected = item.Index == index;
                // Only entries whose selection actually flipped are marked changed, so views of
                // untouched entries are not refreshed.
                if (previous != item.IsSelected) { item.SetChanged(); }
            }
        }

        private void OnTglChecked(int index)
        {
            WindowData.Index = index;
            Close(false);
        }
    }
}
